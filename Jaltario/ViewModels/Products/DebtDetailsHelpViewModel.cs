/*
 * Supplies two localized help texts for a credit type's debt. They are filled from format
 * templates using the minimum-payment date and the last billing date. The view model also opens a
 * web page about the grace period. Both texts are computed from Parameter on every read, so its
 * setter raises notifications for them as well as for itself.
 */
using System;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.ViewModels.Products
{
    public class DebtDetailsHelpViewModel : ViewModelBase
    {
        private readonly ISystemComponentsManager _systemComponentsManager;
        private CreditType parameter;

        public CreditType Parameter
        {
            get { return parameter; }
            set
            {
                if (Equals(parameter, value)) 
                    return;
                parameter = value;
                NotifyOfPropertyChange(() => HelpText1);
                NotifyOfPropertyChange(() => HelpText2);
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        public string HelpText1
        {
            get
            {
                // Formats the date as the day and full month name. If Parameter or MinPaymentDate
                // is null, minDate stays null and the template receives an empty string, so the
                // localized prefix appears only together with a date.
                var minDate = Parameter?.MinPaymentDate?.Value.ToString("dd MMMM");
                var minDateText = string.Empty;
                if (!string.IsNullOrEmpty(minDate))
                    minDateText = " " + LocalizeStrings.Get("до ") + minDate;
                return string.Format(LocalizeStrings.Get("CreditCardDebtHelpInfo1"), minDateText);
            }
        }

        public string HelpText2
        {
            get
            {
                // Any null along this chain gives an empty first placeholder. The second
                // placeholder is built the same way as in HelpText1.
                var lastBilling = Parameter?.DebtInfoResult?.DebtInfo?.LastBillingDate?.Value.ToString("dd MMMM") ?? String.Empty;
                var minDate = Parameter?.MinPaymentDate?.Value.ToString("dd MMMM");
                var minDateText = string.Empty;
                if (!string.IsNullOrEmpty(minDate))
                    minDateText = " " + LocalizeStrings.Get("до ") + minDate;
                return string.Format(LocalizeStrings.Get("CreditCardDebtHelpInfo2"), lastBilling, minDateText);
            }
        }

        public DebtDetailsHelpViewModel(ISystemComponentsManager systemComponentsManager)
        {
            _systemComponentsManager = systemComponentsManager;
        }

        public void GraceperiodInfo()
        {
            // Opens a fixed absolute address through the system components manager, and its
            // returned task is not awaited.
            _systemComponentsManager.BrowserStartAsync(new Uri("http://www.bank.example/ru/person/bank_cards/credit/graceperiod", UriKind.RelativeOrAbsolute));
        }
    }
}
