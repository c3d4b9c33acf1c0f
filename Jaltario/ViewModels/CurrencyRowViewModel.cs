/*
 * Holds one row of the rates list: a fixed currency plus its buy and sell rates as ready-made
 * display strings, raising change notifications so bound views pick up new text.
 */
using Caliburn.Micro;
using Jaltario.Common.Models;
using Jaltario.Core.Mvvm;

namespace Jaltario.ViewModels
{
    public class CurrencyRowViewModel : PropertyChangedBase
    {
        private string _buy;
        private string _sell;

        /// <summary>
        /// Set once in the constructor; RatesViewModel matches server rates to this row by its
        /// Code.
        /// </summary>
        public readonly Currency Currency;

        public string Name
        {
            get { return Currency.FullName; }
        }

        public string Buy
        {
            get
            {
                return _buy;
            }
            set
            {
                // Setting the same text again returns early, so no notification is raised.
                if (string.Equals(_buy, value))
                    return;
                this.Set(ref _buy, value);
                this.NotifyOfPropertyChange();
            }
        }

        public string Sell
        {
            get { return _sell; }
            set
            {
                if (string.Equals(_sell, value))
                    return;
                this.Set(ref _sell, value);
                this.NotifyOfPropertyChange();
            }
        }

        public CurrencyRowViewModel(Currency currency)
        {
            Currency = currency;
        }
    }
}
