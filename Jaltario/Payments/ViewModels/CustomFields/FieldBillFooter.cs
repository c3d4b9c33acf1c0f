/*
 * Field model that adds nothing but being visible once constructed.
 */
namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class FieldBillFooter : FieldViewModel
    {
        public FieldBillFooter()
        {
            Visible = true;
        }
    }
}
