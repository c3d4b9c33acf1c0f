/*
 * Wraps a LoanCardOffer for display as a card product, exposing its name and a balance built from
 * the offer's maximum limit. Hiding the offer is delegated to an Action the owner assigns.
 */
using System;

using Jaltario.Common.Models;
using Jaltario.Common.Utils;


namespace Jaltario.LoanOffers
{




    public class LoanCardOfferViewModel:IProduct
    {
        readonly LoanCardOffer _model;

        /// <summary>
        /// card must be non-null, since its limit and currency are read here directly.
        /// </summary>
        public LoanCardOfferViewModel(LoanCardOffer card)
        {
            _model = card;
            Balance = new Money
            {
                Amount = card.MaxLimitAmount,
                Currency = card.Currency
            };
        }

        public string LimitText => $"{LocalizeStrings.Get("С лимитом")} {Balance}";



        public Action DontShowLoanCardOfferAction { get; set; }




        #region IProduct members


        public string Id { get; set; }


        public string Name
        {
            get { return _model?.Name ?? string.Empty; }
            set { if (_model != null) _model.Name = value; }
        }

        /// <summary>
        /// Falls back to the fixed text when the model has no name, so ProductId is never null.
        /// </summary>
        public string ProductId => _model?.Name ?? "random ID";

        public ProductType ProductType => ProductType.cards;

        public Money Balance { get; set; }

        #endregion

        public void DontShowLoanCardOffer()
        {
            // DontShowLoanCardOfferAction must be set first; invoking a null delegate throws
            // NullReferenceException.
            DontShowLoanCardOfferAction.Invoke();
        }
    }
}
