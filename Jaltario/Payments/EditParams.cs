/*
 * Custom payment parameters naming the document being edited and an accompanying token.
 */
namespace Jaltario.Payments
{
    public class EditParams : ICustomPayParameters
    {
        public string DocumentId;
        public string Token;
    }
}
