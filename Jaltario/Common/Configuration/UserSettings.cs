/*
 * Keeps per-user preferences and session data as typed properties over the base class Get and Set,
 * each with its own key and fallback, and the GetStorageSettingsServiceType override chooses
 * roaming storage. A few properties carry extra logic: setting MGUID also regenerates the value
 * GUID reads, and PersonalizationIsEnabledCurent caches the stored personalization flag until
 * Clean resets that cache. The last user permissions are kept as a JSON file through the files
 * service. In demo mode, as reported by the demo service from the base class, neither permission
 * method uses that file.
 */
using System;
using Newtonsoft.Json;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Jaltario.Common.Configuration
{
    public class UserSettings : BaseSettings, IUserSettings
    {
        private readonly IFilesService _filesService;

        public UserSettings(IDemoService demoService, IStorageSettingsServiceFabric storageSettingsServiceFabric, IFilesService filesService)
            : base(demoService, storageSettingsServiceFabric)
        {
            _filesService = filesService;
        }

        /// <summary>
        /// Roaming storage, while AppSettings picks local storage for its keys.
        /// </summary>
        protected override StorageSettingsType GetStorageSettingsServiceType()
        {
            return StorageSettingsType.RoamingStorage;
        }

        private const string IsPostcardEnabledKey = "IsPostcardEnabled";
        public bool IsPostcardEnabled
        {
            get { return Get(IsPostcardEnabledKey, false); }
            set { Set(IsPostcardEnabledKey, value); }
        }

        /// <summary>
        /// Public, unlike the other keys, so code outside this class can name the key GUID is
        /// stored under.
        /// </summary>
        public const string GuidKey = "guid";
        /// <summary>
        /// Read-only here; the only write in this class comes from the MGUID setter, so before any
        /// MGUID assignment it returns the literal fallback userGuid rather than a generated value.
        /// </summary>
        public string GUID { get { return Get<string>(GuidKey, "userGuid"); } }

        private const string MguidKey = "mguid";
        public string MGUID
        {
            get { return Get<string>(MguidKey, string.Empty); }
            // Every assignment, even of the same MGUID, stores a freshly generated Guid under
            // GuidKey, so GUID changes each time MGUID is set; the two writes are separate Set
            // calls, not one atomic update.
            set
            {
                Set(MguidKey, value);
                Set(GuidKey, Guid.NewGuid().ToString());
            }
        }

        private const string WrongPassCounterKey = "wrongPassCounter";
        public int WrongPassCounter
        {
            get { return Get(WrongPassCounterKey, 0); }
            set { Set(WrongPassCounterKey, value); }
        }

        private const string UserNameKey = "userName";
        public string UserName
        {
            get { return Get(UserNameKey, String.Empty); }
            set { Set(UserNameKey, value); }
        }

        private const string AuthenticatedHostKey = "authenticatedHost";
        public string AuthenticatedHost
        {
            get { return Get(AuthenticatedHostKey, String.Empty); }
            set { Set(AuthenticatedHostKey, value); }
        }

        private const string TargetsSynchronizedKey = "targetsSynchronized";
        public bool TargetsSynchronized
        {
            get { return Get(TargetsSynchronizedKey, false); }
            set { Set(TargetsSynchronizedKey, value); }
        }

        private const string TarifPlanKey = "tarifPlanId";
        public string TarifPlan
        {
            // The fallback is the string 0, not an empty string, when no plan id is stored.
            get { return Get(TarifPlanKey, "0"); }
            set { Set(TarifPlanKey, value); }
        }

        private const string FirstShowLoanCardOfferKey = "FirstShowLoanCardOffer";
        public bool FirstShowLoanCardOffer
        {
            get { return Get(FirstShowLoanCardOfferKey, true); }
            set { Set(FirstShowLoanCardOfferKey, value); }
        }

        private const string LoanCardOfferEnableKey = "LoanCardOfferEnable";
        public bool LoanCardOfferEnable
        {
            get { return Get(LoanCardOfferEnableKey, true); }
            set { Set(LoanCardOfferEnableKey, value); }
        }

        private const string AlfConnectedKey = "alfConnected";
        public bool AlfConnected
        {
            get { return Get(AlfConnectedKey, false); }
            set { Set(AlfConnectedKey, value); }
        }

        private const string AlfShowTransferKey = "alfShowTransfer";
        public bool AlfShowTransfer
        {
            get { return Get(AlfShowTransferKey, true); }
            set { Set(AlfShowTransferKey, value); }
        }

        private const string AlfShowCashKey = "alfShowCash";
        public bool AlfShowCash
        {
            get { return Get(AlfShowCashKey, false); }
            set { Set(AlfShowCashKey, value); }
        }

        private const string AlfShowCreditCardsKey = "alfShowCreditCards";
        public bool AlfShowCreditCards
        {
            get { return Get(AlfShowCreditCardsKey, false); }
            set { Set(AlfShowCreditCardsKey, value); }
        }

        private const string CustomUserNameKey = "customUserName";
        public string CustomUserName
        {
            get { return Get(CustomUserNameKey, String.Empty); }
            set { Set(CustomUserNameKey, value); }
        }

        private const string IsIncognitoKey = "isIncognito";
        public bool IsIncognito
        {
            get { return Get(IsIncognitoKey, false); }
            set { Set(IsIncognitoKey, value); }
        }

        private const string LoginNotificationsSettingKey = "loginNotificationsSetting";
        public NotificationsChannelType LoginNotificationsSetting
        {
            get { return Get(LoginNotificationsSettingKey, NotificationsChannelType.PUSH); }
            set { Set(LoginNotificationsSettingKey, value); }
        }

        private const string OperationsNotificationsSettingKey = "operationsNotificationsSetting";
        public NotificationsChannelType OperationsNotificationsSetting
        {
            get { return Get(OperationsNotificationsSettingKey, NotificationsChannelType.PUSH); }
            set { Set(OperationsNotificationsSettingKey, value); }
        }

        private const string IsPushEnabledKey = "isPushEnabled";
        public bool IsPushEnabled
        {
            get { return Get(IsPushEnabledKey, false); }
            set { Set(IsPushEnabledKey, value); }
        }

        private const string PushSecurityTokenKey = "pushSecurityToken";
        public string PushSecurityToken
        {
            get { return Get(PushSecurityTokenKey, string.Empty); }
            set { Set(PushSecurityTokenKey, value); }
        }

        private const string TemplatesSplashIsVisibleKey = "templatesSplashIsVisible";
        public bool TemplatesSplashIsVisible
        {
            get { return Get(TemplatesSplashIsVisibleKey, true); }
            set { Set(TemplatesSplashIsVisibleKey, value); }
        }

        private const string CurrentChatSessionIdKey = "currentChatSessionId";
        public string CurrentChatSessionId
        {
            get { return Get(CurrentChatSessionIdKey, string.Empty); }
            set { Set(CurrentChatSessionIdKey, value); }
        }

        private const string ClosedChatSessionIdKey = "closedChatSessionId";
        public string ClosedChatSessionId
        {
            get { return Get(ClosedChatSessionIdKey, string.Empty); }
            set { Set(ClosedChatSessionIdKey, value); }
        }

        private const string ShowBlockCardKey = "showBlockCard";
        public bool ShowBlockCard
        {
            get { return Get(ShowBlockCardKey, false); }
            set { Set(ShowBlockCardKey, value); }
        }

        /// <summary>
        /// The constant name differs from the stored key text; the store sees only the text, so
        /// renaming the constant keeps saved values but changing the text loses them.
        /// </summary>
        private const string IsTelecomNewKey = "isTelecomPromoShown";
        public bool IsTelecomPromoShown
        {
            get { return Get(IsTelecomNewKey, false); }
            set { Set(IsTelecomNewKey, value); }
        }

        private const string IsFirstLoginKey = "isFirstLogin";
        public bool IsFirstLogin
        {
            get { return Get(IsFirstLoginKey, true); }
            set { Set(IsFirstLoginKey, value); }
        }

        private const string LoanWasLoadedKey = "loanWasLoaded";
        /// <summary>
        /// Kept as a string with an empty fallback, not as a bool like the other flags.
        /// </summary>
        public string LoanWasLoaded
        {
            get { return Get<string>(LoanWasLoadedKey, string.Empty); }
            set { Set(LoanWasLoadedKey, value); }
        }

        private const string WasPushNotificationsEnabledKey = "wasPushNotificationsEnabled";
        public bool WasPushNotificationsEnabled
        {
            get { return Get(WasPushNotificationsEnabledKey, false); }
            set { Set(WasPushNotificationsEnabledKey, value); }
        }

        private const string LicenseAgreementKey = "licenseAgreement";
        public bool LicenseAgreement
        {
            get { return Get(LicenseAgreementKey, false); }
            set { Set(LicenseAgreementKey, value); }
        }

        private const string AnalyticsIsEnabledKey = "analyticsIsEnabled";
        public bool AnalyticsIsEnabled
        {
            get { return Get(AnalyticsIsEnabledKey, true); }
            set { Set(AnalyticsIsEnabledKey, value); }
        }

        private const string PersonalizationIsEnabledKey = "personalizationIsEnabled";

        /// <summary>
        /// Reads the stored flag once and caches it in _personalizationIsEnabledBySession, so later
        /// writes through PersonalizationIsEnabled do not reach it until Clean clears the cache.
        /// Example: with true stored, a read here gives true and caches it; setting
        /// PersonalizationIsEnabled to false still leaves this at true; after Clean with
        /// Application or higher, the next read gives false.
        /// </summary>
        public bool PersonalizationIsEnabledCurent
        {
            get
            {
                if (_personalizationIsEnabledBySession == null)
                    _personalizationIsEnabledBySession = Get(PersonalizationIsEnabledKey, true);
                return (bool)_personalizationIsEnabledBySession;
            }
        }

        /// <summary>
        /// Null means not yet read in this session; the cast in the getter relies on the null
        /// branch filling it first.
        /// </summary>
        private bool? _personalizationIsEnabledBySession;

        /// <summary>
        /// Reads and writes the store directly, bypassing the session cache above.
        /// </summary>
        public bool PersonalizationIsEnabled
        {
            get { return Get(PersonalizationIsEnabledKey, true); }
            set { Set(PersonalizationIsEnabledKey, value); }
        }

        /// <summary>
        /// Runs the base cleanup first, then drops the cached personalization flag only for states
        /// at or above Application in the enum's numeric order; lower states keep the cached value.
        /// </summary>
        public override void Clean(Jaltario.Core.Interfaces.CleaningState state)
        {
            base.Clean(state);
            if (state >= Jaltario.Core.Interfaces.CleaningState.Application)
                _personalizationIsEnabledBySession = null;
        }

        /// <summary>
        /// Passed to the files service as the file name for the permissions JSON, not used as a
        /// settings key.
        /// </summary>
        private const string LastPermissionsKey = "lastExtendedPermissions";

        /// <summary>
        /// The file is read before the demo check, yet demo mode always returns null, as does empty
        /// or missing text; otherwise the JSON is deserialized into a permission map, and malformed
        /// JSON throws.
        /// </summary>
        public async Task<Dictionary<string, PermissionValue>> GetLastUserPermissions()
        {
            var json = await _filesService.ReadTextFileAsync(LastPermissionsKey);
            if (string.IsNullOrEmpty(json) || _demoService.IsDemo)
                return null;
            return JsonConvert.DeserializeObject<Dictionary<string, PermissionValue>>(json);
        }

        /// <summary>
        /// In demo mode returns before serializing, so nothing is written and any file saved
        /// earlier stays as it was.
        /// </summary>
        public async Task SetLastUserPermissions(Dictionary<string, PermissionValue> permissions)
        {
            if (_demoService.IsDemo)
                return;
            var json = JsonConvert.SerializeObject(permissions);
            await _filesService.SaveFileAsync(json, LastPermissionsKey);
        }

    }
}
