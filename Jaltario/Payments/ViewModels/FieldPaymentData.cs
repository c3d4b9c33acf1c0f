namespace Jaltario.Payments.ViewModels
{
    /// <summary>
    /// A value the form sends back to the server without showing it, such as the transaction
    /// token of the previous reply.
    /// </summary>
    public class FieldPaymentData : FieldViewModel
    {
        public FieldPaymentData()
        {
        }

        public FieldPaymentData(string name, string value)
        {
            Name = name;
            Value = value;
            Visible = false;
        }
    }
}
