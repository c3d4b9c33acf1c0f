/*
 * Keeps the parameters for a payment-selection screen and handles the user picking a payment item.
 * Parameter is the single source for Title, IsAutoPayment and FromProductId, so replacing it
 * raises change notifications for all three plus Parameter itself. When an item is picked,
 * PaymentSelected runs the demo-mode check (auto-payments only), then sends the item's analytics
 * event, then navigates to the view model type and parameter carried by the event args.
 * ServicePaymentIds is read once from the payment manager in the constructor.
 */
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Components.Controls;
using Jaltario.ServicePayment;
using Jaltario.Stands.Erib;
using System.Collections.Generic;

namespace Jaltario.ViewModels.Payments
{
    public class SelectPaymentParameters
    {
        public string Title { get; set; }
        public bool IsAutoPayment { get; set; }
        public string FromProductId { get; set; }
    }

    public class SelectPaymentViewModel : LoadingViewModelBase
    {
        protected readonly IAppConfigurations AppConfiguration;
        protected readonly IUserConfigurations UserConfiguration;
        private readonly IDemoService _demoService;
        
        private SelectPaymentParameters parameter;
        public SelectPaymentParameters Parameter
        {
            get { return parameter; }
            set
            {
                // SelectPaymentParameters does not override Equals, so this is a reference check.
                // Assigning the same instance again raises no notifications.
                if (Equals(parameter, value))
                {
                    return;
                }

                parameter = value;
                NotifyOfPropertyChange("Title");
                NotifyOfPropertyChange("IsAutoPayment");
                NotifyOfPropertyChange("FromProductId");
                NotifyOfPropertyChange("Parameter");
            }
        }

        public string Title => Parameter?.Title;

        /// <summary>
        /// With no Parameter this is false, and PaymentSelected then skips the demo-mode check.
        /// </summary>
        public bool IsAutoPayment => Parameter?.IsAutoPayment ?? false;
        public bool ShowAutoTrasfer { get { return AppConfiguration.P2PAutoTransfer; } }

        public string FromProductId => Parameter?.FromProductId;

        public IPrimaryServicePaymentIds ServicePaymentIds { get; }
        public SelectPaymentViewModel(IAppConfigurations appConfiguration, IServicePaymentManager servicePaymentManager, IUserConfigurations userConfiguration, IDemoService demoService)
        {
            AppConfiguration = appConfiguration;
            ServicePaymentIds = servicePaymentManager.PrimaryServicePaymentIds;
            UserConfiguration = userConfiguration;
            _demoService = demoService;
        }


        /// <summary>
        /// The order is demo check, then analytics, then navigation. Navigation uses
        /// e.ViewModelType and e.Parameter unchanged.
        /// </summary>
        public virtual void PaymentSelected(PaymentItemSelectedEventArgs e)
        {
            if (IsAutoPayment)
            {
                _demoService.CheckDemoMode();
            }
            SendAnalytics(e);
            NavigationService.NavigateToViewModel(e.ViewModelType, e.Parameter);
        }

        private void SendAnalytics(PaymentItemSelectedEventArgs e)
        {
            string eventName = e.AnalyticsEventName;
            IDictionary<string, string> parameters = e.AnalyticsParameters;

            // With no event name, nothing is sent, even if parameters are present.
            if (string.IsNullOrEmpty(eventName))
            {
                return;
            }

            // WithParam returns a manager that is reassigned on each pass, so parameters
            // accumulate by chaining and the last manager sends the event. With null parameters,
            // the event is sent bare.
            IAnalyticsEventManager eventManager = AnalyticsManager;
            if (null != parameters)
            {
                foreach (var param in parameters)
                {
                    eventManager = eventManager.WithParam(param.Key, param.Value);
                }
            }
            eventManager.SendEvent(eventName);
        }
    }
}
