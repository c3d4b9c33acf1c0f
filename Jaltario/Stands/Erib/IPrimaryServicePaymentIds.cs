/*
 * Holds the stand's integer ids for Mobile, GKH, InternetAndTV and Taxes, and payment element data
 * for AnyMobile and Itunes.
 */
using Jaltario.ServicePayment;

namespace Jaltario.Stands.Erib
{
    public interface IPrimaryServicePaymentIds
    {
        int Mobile { get; }
        int GKH { get; }
        int InternetAndTV { get; }
        int Taxes { get; }
        PaymentElementData AnyMobile { get; }
        PaymentElementData Itunes { get; }
    }
}
