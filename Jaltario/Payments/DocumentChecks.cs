using Jaltario.Common.Models;

namespace Jaltario.Payments
{
    // Receipts of documents whose details no screen reads; they stand in DocumentCheck so the
    // response still deserialises.

    public class LoanProductCheck : ModelBase
    {
    }

    public class LoanOfferCheck : ModelBase
    {
    }

    public class AirlineReservationPaymentCheck : ModelBase
    {
    }

    public class ExternalProviderPaymentCheck : ModelBase
    {
    }
}
