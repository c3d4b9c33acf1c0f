/*
 * Payments tab view model that adds request-transfer (crowdgifting) state and feature flags to the
 * payment selection screen. The two crowdgifting properties are set from outside and raise change
 * notifications only when their value changes. The other flags are computed on each read from app
 * configuration and user permissions, so nothing notifies when those sources change; the pension
 * transfer and report flags also require the government services flag.
 */
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.ServicePayment;
using Jaltario.ViewModels.Payments;

namespace Jaltario.ViewModels
{
    /// <summary>
    /// Вкладка "Платежи" главного меню: тот же список платежей, что и экран выбора платежа,
    /// плюс переводы по запросу (краудгифтинг) с числом непрочитанных запросов и услуги, которые
    /// включены настройками приложения и правами пользователя.
    /// </summary>
    public class PaymentsListViewModel : SelectPaymentViewModel
    {
        private string _crowdgiftingUnreadCount;
        private bool _isCrowdgiftingEnabled;

        public PaymentsListViewModel(IAppConfigurations appConfiguration, IServicePaymentManager servicePaymentManager,
            IUserConfigurations userConfiguration, IDemoService demoService)
            : base(appConfiguration, servicePaymentManager, userConfiguration, demoService)
        {
        }

        /// <summary>
        /// Число непрочитанных входящих запросов денег
        /// </summary>
        public string CrowdgiftingUnreadCount
        {
            get { return _crowdgiftingUnreadCount; }
            set
            {
                // The static string.Equals compares ordinally and handles null, so assigning null
                // over null raises no notification.
                if (string.Equals(_crowdgiftingUnreadCount, value))
                    return;
                _crowdgiftingUnreadCount = value;
                NotifyOfPropertyChange(() => CrowdgiftingUnreadCount);
            }
        }

        /// <summary>
        /// Доступны ли переводы по запросу
        /// </summary>
        public bool IsCrowdgiftingEnabled
        {
            get { return _isCrowdgiftingEnabled; }
            set
            {
                if (_isCrowdgiftingEnabled == value)
                    return;
                _isCrowdgiftingEnabled = value;
                NotifyOfPropertyChange(() => IsCrowdgiftingEnabled);
            }
        }

        /// <summary>
        /// Computed on each read with no change notification; the view sees a new value only when
        /// it reads the property again.
        /// </summary>
        public bool Marketplace
        {
            get { return AppConfiguration.MarketplaceIsEnabled; }
        }

        public bool QrCode
        {
            get { return AppConfiguration.QrCode; }
        }

        public bool IsGosuslugi
        {
            // The && short-circuits, so the permission is read only when government services are
            // enabled in the app configuration.
            get { return AppConfiguration.GovernmentServices && (bool)UserConfiguration.PensionServicePermission; }
        }

        public bool IsPensionTransfer
        {
            // Gated by IsGosuslugi: if GovernmentServices is false, this is false whatever
            // PensionTransfer and PensionTransferPermission hold.
            get { return IsGosuslugi && AppConfiguration.PensionTransfer && (bool)UserConfiguration.PensionTransferPermission; }
        }

        public bool IsPensionReport
        {
            get { return IsGosuslugi && AppConfiguration.PensionCertificate && (bool)UserConfiguration.PensionReportPermission; }
        }
    }
}
