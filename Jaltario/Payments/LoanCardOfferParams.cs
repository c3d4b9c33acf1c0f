/*
 * Custom payment parameters for a loan card offer stage. They hold the stage options, a local
 * office record, the server-side offer office and a masked passport number.
 */
using Jaltario.LoanOffers;
using Jaltario.Map;

namespace Jaltario.Payments
{
    public class LoanCardOfferParams : ICustomPayParameters
    {
        public LoanCardOfferStageTypeOption CardOfferOptions;
        public Cashmachine InternalOffice;
        public LoanCardOfferOffice ServerOffice;
        public string MaskedPasportNumber;
    }
}
