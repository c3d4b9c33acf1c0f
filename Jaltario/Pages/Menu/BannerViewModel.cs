/*
 * View model for one configured promotional banner. The constructor copies the banner's display
 * fields, filling in default colours, and keeps the banner for later actions. BannerAction runs
 * the banner's configured action: it either opens a link in the browser or builds payment
 * parameters and navigates to the payment page. ShowBannerDialog opens an info dialog that gets
 * this same view model as its parameter. Each action sends an analytics event before it does its
 * work.
 */
using System;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Pages.Menu.Controls;
using Jaltario.Payments;
using Jaltario.ServicePayment;
using Jaltario.Utils;
using Jaltario.ViewModels.Payments;

namespace Jaltario.Pages.Menu
{
    public class BannerViewModel
    {
        /// <summary>
        /// Source configuration, kept so that the action methods can read the link, action type and
        /// payment data when the user acts, not only when the view model is built.
        /// </summary>
        private readonly AppConfigSetting.Banner _banner;
        private readonly IWindowManager _windowManager;
        private readonly IAppConfigurations _appConfigurations;
        private readonly IAnalyticsManager _analyticsManager;
        private readonly ISystemComponentsManager _systemComponentsManager;
        private readonly IAdvancedNavigationService _navigationService;

        public string Text { get; }
        public string MotivatingButton { get; }
        public string Background { get; }
        public string Foreground { get; }
        public bool HasDialog { get; }
        public AppConfigSetting.DialogBannerData DialogData { get; }

        public BannerViewModel(AppConfigSetting.Banner banner, IAnalyticsManager analyticsManager, IAppConfigurations appConfigurations, IWindowManager windowManager, ISystemComponentsManager systemComponentsManager, IAdvancedNavigationService navigationService)
        {
            _windowManager = windowManager;
            _appConfigurations = appConfigurations;
            _analyticsManager = analyticsManager;
            _systemComponentsManager = systemComponentsManager;
            _navigationService = navigationService;

            _banner = banner;
            Text = banner.Text;
            MotivatingButton = banner.MotivatingButton;
            // A missing foreground falls back to "#000", which is black; a missing background
            // falls back to "#00000000", whose alpha is zero, so the banner has no visible fill.
            Foreground = banner.Foreground ?? "#000";
            Background = banner.Background ?? "#00000000";
            HasDialog = banner.HasDialog.Value;
            DialogData = banner.DialogData;
        }

        /// <summary>
        /// Dispatches on the configured action type. Any type other than Link or ServicePayment
        /// falls through the switch and does nothing.
        /// </summary>
        public void BannerAction()
        {
            switch (_banner.ActionType.Value)
            {
                case AppConfigSetting.BannerActionType.Link:
                    OpenBannerLink();
                    break;
                case AppConfigSetting.BannerActionType.ServicePayment:
                    StartServicePayment();
                    break;
            }
        }

        /// <summary>
        /// The dialog receives this instance, so it can show the same Text, DialogData and colours
        /// and can call BannerAction itself.
        /// </summary>
        public void ShowBannerDialog()
        {
            _analyticsManager.SendEvent("Banner ShowDialog");
            _windowManager.ForViewModel<BannerInfoViewModel>()
                .WithParam(vm => vm.BannerViewModel, this)
                .ShowAsync();
        }

        private void OpenBannerLink()
        {
            // A null or empty link returns before the analytics event, so no "Banner OpenLink"
            // event is recorded for it.
            if (String.IsNullOrEmpty(_banner.Link)) return;

            _analyticsManager.WithParam("link", _banner.Link)
                             .SendEvent("Banner OpenLink");
            // RelativeOrAbsolute lets the Uri constructor accept both full URLs and relative paths
            // from configuration.
            Uri link = new Uri(_banner.Link, UriKind.RelativeOrAbsolute);
            _systemComponentsManager.BrowserStartAsync(link);
        }

        private void StartServicePayment()
        {
            AppConfigSetting.ServicePaymentBannerData servicePayment = _banner.ServicePaymentData;
            // Picks one node (billing, service and provider ids) from the banner's provider id set
            // according to the app configuration. The same node feeds both the payment element and
            // the analytics parameters below.
            AppConfigSetting.NodeProviderIds node = _appConfigurations.ChooseActiveNodeSetting(servicePayment.ProviderIds);
            BannerPaymentElement paymentElement = new BannerPaymentElement(servicePayment, node);
            // The header uses the banner's own payment header when one is set and otherwise a
            // localized default title.
            PayParameters payParameters = new PayParameters
                {
                    TypeAnalyticsName = "Banner", 
                    Header = servicePayment.PaymentHeader ?? LocalizeStrings.Get("Платеж"), 
                    PaymentType = PaymentFormType.Banner
                };
            // The payment page gets the banner's payment element as a custom parameter, with
            // IsFromBanner marking where the payment started.
            payParameters.AddCustomParameter(new RurPayJurParams { ServicePayment = paymentElement, IsFromBanner = true });

            _analyticsManager.WithParam("billing", node.BillingId)
                             .WithParam("service", node.ServiceId)
                             .WithParam("provider", node.ProviderId)
                             .SendEvent("Banner StartPayment");
            // Navigation runs last, after the analytics event is sent.
            _navigationService.NavigateToViewModel<PaymentViewModel>(payParameters);
        }
    }
}
