/*
 * Holds the metal product chosen on the previous screen. OpenClick turns it into PayParameters
 * that open the metal account opening form in the generic PaymentViewModel, and that screen
 * replaces this one.
 */
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Ima;
using Jaltario.Payments;

namespace Jaltario.ViewModels.Payments.Ima
{
    /// <summary>
    /// Открытие счета в выбранном металле: курс металла и переход к форме открытия ОМС, в которой
    /// выбирается счет списания
    /// </summary>
    public class ImaOfficeChoiceViewModel : ViewModelBase
    {
        private ImaProduct _parameter;

        public ImaProduct Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value))
                    return;
                _parameter = value;
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        public void OpenClick()
        {
            // A missing product returns before the demo-mode check, so nothing happens at all.
            if (Parameter == null)
                return;

            DemoService.CheckDemoMode();

            // Action Init is not Continue, so PaymentViewModel starts a new payment with these
            // parameters. The analytics name given here is what its Next click reports.
            var parameters = new PayParameters
            {
                Action = PayAction.Init,
                PaymentType = PaymentFormType.IMAPaymentOpenForm,
                Header = LocalizeStrings.Get("ОТКРЫТЬ ОМС"),
                TypeAnalyticsName = "CoursesMetalOpen"
            };
            // The custom parameter carries the metal derived from the product's currency and the
            // product's Id, the Id that is being opened.
            parameters.AddCustomParameter(new ImaOpeningParams
            {
                Metall = ImaUtils.CurrencyToMetall(Parameter.Currency),
                ImaOpenId = Parameter.Id
            });

            NavigationService.NavigateToViewModelAndDeletePrevious<PaymentViewModel>(parameters);
        }
    }
}
