/*
 * Per-user settings store: identifiers, flags for shown offers and notices, Alf display options,
 * chat session ids, notification choices and personalization switches. Nearly every property is
 * read-write; GUID and PersonalizationIsEnabledCurent are get-only. The last permissions map,
 * keyed by string, can be saved and read back asynchronously.
 */
using Jaltario.Common.Models;

namespace Jaltario.Common.Configuration
{
    public interface IUserSettings
    {
        bool IsFirstLogin { get; set; }
        bool IsTelecomPromoShown { get; set; }
        bool IsPostcardEnabled { get; set; }
        string MGUID { get; set; }
        /// <summary>
        /// GUID has no setter, unlike MGUID above it, so callers can read it but never assign it
        /// through this interface.
        /// </summary>
        string GUID { get; }
        string UserName { get; set; }
        string TarifPlan { get; set; }
        string AuthenticatedHost { get; set; }
        bool TargetsSynchronized { get; set; }
        bool FirstShowLoanCardOffer { get; set; }
        bool LoanCardOfferEnable { get; set; }
        bool ShowBlockCard { get; set; }
        bool AlfConnected { get; set; }
        bool AlfShowTransfer { get; set; }
        bool AlfShowCash { get; set; }
        bool AlfShowCreditCards { get; set; }
        string CustomUserName { get; set; }
        bool IsIncognito { get; set; }
        NotificationsChannelType LoginNotificationsSetting { get; set; }
        NotificationsChannelType OperationsNotificationsSetting { get; set; }
        bool IsPushEnabled { get; set; }
        string PushSecurityToken { get; set; }
        bool TemplatesSplashIsVisible { get; set; }
        string CurrentChatSessionId { get; set; } // Для восстановления сессии
        string ClosedChatSessionId { get; set; }
        string LoanWasLoaded { get; set; }
        bool WasPushNotificationsEnabled { get; set; }
        bool LicenseAgreement { get; set; }

        #region Personalization

        bool AnalyticsIsEnabled { get; set; }
        /// <summary>
        /// Read-only, unlike PersonalizationIsEnabled below it, so callers change personalization
        /// only through the settable property.
        /// </summary>
        bool PersonalizationIsEnabledCurent { get; }
        bool PersonalizationIsEnabled { get; set; }

        #endregion Personalization

        /// <summary>
        /// Pair with SetLastUserPermissions: a map from string keys to PermissionValue that is
        /// saved whole and read back whole.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.Dictionary<string, PermissionValue>> GetLastUserPermissions();

        System.Threading.Tasks.Task SetLastUserPermissions(System.Collections.Generic.Dictionary<string, PermissionValue> permissions);
    }
}
