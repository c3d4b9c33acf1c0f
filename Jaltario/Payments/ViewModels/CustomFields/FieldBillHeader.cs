/*
 * Marker field model that only sets itself visible when created.
 */
namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class FieldBillHeader : FieldViewModel
    {
        public FieldBillHeader()
        {
            Visible = true;
        }
    }
}
