/*
 * One display row: label-and-value Text plus optional help text in Description.
 */
using Jaltario.Common.Utils;


namespace Jaltario.LoanOffers
{





    public class LoanCardOfferOptionDetailItem
    {


        public string Text { get; set; }
        public string Description { get; set; }


    }
}
