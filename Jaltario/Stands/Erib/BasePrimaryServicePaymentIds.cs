/*
 * Default catalogue ids for the main payment categories and for two fixed providers. AnyMobile and
 * Itunes use the same value for the service id and the provider id. Their data objects are created
 * once per instance and shared by every reader.
 */
using Jaltario.ServicePayment;

namespace Jaltario.Stands.Erib
{
    public class BasePrimaryServicePaymentIds : IPrimaryServicePaymentIds
    {
        public int Mobile => 274;
        public int GKH => 275;
        public int InternetAndTV => 282;
        public int Taxes => 284;
        
        public PaymentElementData AnyMobile { get; } = new PaymentElementData
        {
            BillingId = "21",
            ServiceId = "39547",
            ProviderId = "39547"
        };

        public PaymentElementData Itunes { get; } = new PaymentElementData
        {
            BillingId = "21",
            ServiceId = "172299",
            ProviderId = "172299"
        };
    }
}
