/*
 * Exposes server-driven feature flags, links, limits and lists, read from a freshly downloaded
 * configuration or, until one arrives, the last cached copy. LoadCache fills the cached copy from
 * app settings, and LoadConfiguration downloads and persists a new one. Many flags combine a
 * global named parameter with a per-server node picked by the authenticated host. The host is set
 * after sign-in through SetAuthenticatedHost or AuthenticatedHost and cleared by Clean at logout.
 * Several lists are built on first read and kept, so a configuration loaded later does not change
 * them, and absent values fall back to hard-coded defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Configuration.AppConfigSetting;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.RequestManagers.Erib;

namespace Jaltario.Common.Configuration
{
    /// <summary>
    /// Besides exposing configuration, takes part in the app's cleaning cycle through ICleanable,
    /// which only resets the authenticated host.
    /// </summary>
    public class AppConfigurations : IAppConfigurations, ICleanable
    {
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IProfileManager _profileManager;
        private readonly IAppSettings _applicationSettingsManager;
        private readonly IGeoInfoService _geoInfoService;
        private readonly ICapabilitiesService _capabilitiesService;
        private readonly IUserSettings _userSettingsManager;
        private readonly IDemoService _demoService;
        private readonly IAppInfo _appInfo;

        /// <summary>
        /// Last configuration persisted by a successful download; only used while no download has
        /// succeeded in this lifetime.
        /// </summary>
        private AppConfigSettings _cacheConfiguration;
        private AppConfigSettings _configuration;
        /// <summary>
        /// Set only after an accepted download, and it stops all later download attempts.
        /// </summary>
        private bool _configDownloadSuccess;
        /// <summary>
        /// Starts empty rather than null, so the Contains and IsNullOrEmpty checks below never see
        /// null unless a caller assigns it.
        /// </summary>
        private string _authenticatedHost = string.Empty;
        private Version _newVersion;
        /// <summary>
        /// These caches stay null until the matching property is first read, and are then reused as
        /// is.
        /// </summary>
        private List<string> _hiddenStrings;
        private List<ReplaceableString> _replaceableStrings;
        private List<PhoneNumber> _defaultCallCenterPhoneNumbers;
        private List<HintedField> _hintedFieldsDocuments;
        private List<string> _hintedFieldsFilterNames;

        /// <summary>
        /// Prefers the downloaded configuration over the cache; while both are null every getter
        /// below falls back to its default.
        /// </summary>
        private AppConfigSettings Configuration => _configuration ?? _cacheConfiguration;

        /// <summary>
        /// Recomputed on each access, so it follows the current authenticated host rather than the
        /// host at load time.
        /// </summary>
        private NodeSetting CorePermission
            =>
            Configuration?.GetCorePermission(_authenticatedHost);

        public AppConfigurations(
            IEribRequestManager eribRequestManager,
            IProfileManager profileManager,
            IUserSettings userSettingsManager,
            IAppSettings applicationSettingsManager,
            IGeoInfoService geoInfoService,
            ICapabilitiesService capabilitiesService,
            IDemoService demoService,
            IAppInfo appInfo)
        {
            _eribRequestManager = eribRequestManager;
            _profileManager = profileManager;
            _userSettingsManager = userSettingsManager;
            _applicationSettingsManager = applicationSettingsManager;
            _geoInfoService = geoInfoService;
            _capabilitiesService = capabilitiesService;
            _demoService = demoService;
            _appInfo = appInfo;

            // Fills the fallback call-centre numbers used whenever the configuration gives no
            // numbers for the user's plan.
            InitDefaultData();
        }

        private void InitDefaultData()
        {
            _defaultCallCenterPhoneNumbers = new List<PhoneNumber>
            {
                new PhoneNumber {Country = "ru",
                    Number = "555",
                    Pin = "320",
                    AddInfo = LocalizeStrings.Get("По России бесплатно (МТС, Билайн, Мегафон, Tele2, Yota, Мотив)")
                },
                new PhoneNumber {
                    Country = "other",
                    Number = "+7(555) 010-00-00",
                    Pin = "320",
                    AddInfo = LocalizeStrings.Get("Из-за границы по тарифу оператора")
                }
            };
        }

        public async Task LoadCache()
        {
            // Should finish before flags are read, otherwise they see defaults until the download
            // completes.
            _cacheConfiguration = await _applicationSettingsManager.GetLastAppConfiguration();
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; reads made right after calling may
        /// still see the cached configuration.
        /// </summary>
        public async void LoadConfiguration()
        {
            // Skipped in demo mode and after any accepted download, so only a failed or rejected
            // download is retried by a later call.
            if (!_configDownloadSuccess && !_demoService.IsDemo)
            {
                AppConfigSettings configuration = await _eribRequestManager.GetEribConfig();
                // Accepts only status code 0 with a non-empty parameter set; anything else leaves
                // the current configuration and the success flag untouched.
                if (configuration?.Status.Code == 0 && !configuration.Parameters.IsEmpty())
                {
                    _configuration = configuration;
                    await _applicationSettingsManager.SetLastAppConfiguration(_configuration);
                    _configDownloadSuccess = true;
                }
            }
        }

        /// <summary>
        /// Changes which node CorePermission and ChooseActiveNodeSetting resolve to.
        /// </summary>
        public void SetAuthenticatedHost(string host)
        {
            _authenticatedHost = host;
        }

        public string AuthenticatedHost
        {
            get { return _authenticatedHost; }
            set { SetAuthenticatedHost(value); }
        }

        /// <summary>
        /// Set by the sign-in when the account has been moved to another server; reset on every
        /// new sign-in.
        /// </summary>
        public bool IsMigrated { get; set; }

        /// <summary>
        /// Unlike most flags, beta counts as enabled when the parameter is absent.
        /// </summary>
        public bool BetaIsEnabled => Configuration?.GetParam("beta")?.Enabled ?? true;

        public bool MarketplaceIsEnabled => Configuration?.GetParam("newmarketplace")?.Enabled ?? false;

        public bool P2PAutoTransfer => Configuration?.GetParam("autoTransfer")?.Enabled ?? false;

        public bool QrCode
            => Configuration?.GetParam("coreQR")?.Enabled ?? false;

        /// <summary>
        /// Flags in this form are on when either the global parameter or the per-host node enables
        /// them: a global false with a node true yields true.
        /// </summary>
        public bool Votch =>
            (Configuration?.GetParam("votch")?.Enabled ?? false) ||
            (CorePermission?.Votch ?? false);

        public bool MessengerEnable =>
            (Configuration?.GetParam("messengerenable")?.Enabled ?? false) ||
            (CorePermission?.MessengerEnable ?? false);

        public bool TargetClosing =>
            (Configuration?.GetParam("targetclosing")?.Enabled ?? false) ||
            (CorePermission?.TargetClosing ?? false);

        public bool Arrests =>
            (Configuration?.GetParam("arrests")?.Enabled ?? false) ||
            (CorePermission?.Arrests ?? false);

        public bool NextBestAction =>
            (Configuration?.GetParam("nextBestAction")?.Enabled ?? false) ||
            (CorePermission?.NextBestAction ?? false);

        public bool OmniChannelHistory =>
            (Configuration?.GetParam("omniChannelHistory")?.Enabled ?? false) ||
            (CorePermission?.OmniChannelHistory ?? false);

        /// <summary>
        /// Reads the Count field of the same parameter that switches omni-channel history,
        /// defaulting to 50 per page.
        /// </summary>
        public int HistoryPaginationSize => Configuration?.GetParam("omniChannelHistory")?.Count ?? 50;

        public bool PromoDepositOpening => (Configuration?.GetParam("promoDepositOpening")?.Enabled ?? false) ||
                                           (CorePermission?.PromoDepositOpening ?? false);

        public bool HistorySearchEnabled => Configuration?.GetParam("historySearch")?.Enabled ?? false;

        public bool ThanksNew => Configuration?.GetParam("thanksNew")?.Enabled ?? false;

        /// <summary>
        /// Constant; it does not consult the configuration.
        /// </summary>
        public bool MobileBankDisabling => false;

        public bool StandIsEnabled
        {
            get
            {
                Param section = Configuration?.GetParam("standin");
                // Needs an enabled section with a non-empty host that occurs as a substring of the
                // authenticated host; e.g. section host "b2" matches authenticated host "xb2y".
                return section != null && section.Enabled && !string.IsNullOrEmpty(section.Host) &&
                       _authenticatedHost.Contains(section.Host);
            }
        }

        private PromoterInterface PromoterCode => Configuration?.GetParam("promoterCode")?.PromoterCode;

        public bool PromoterIsEnabled => Configuration?.GetParam("promoterCode")?.Enabled ?? false;

        public bool EnabledPromoterMessage => PromoterCode?.EnabledMessage ?? false;

        /// <summary>
        /// Both the promoter parameter and its registration switch must be on; the message flag
        /// above skips the first check.
        /// </summary>
        public bool PromoterRegistrationEnabled => PromoterIsEnabled && (PromoterCode?.EnabledRegistration ?? false);

        public bool PromoterAuthentionEnabled => PromoterIsEnabled && (PromoterCode?.EnabledAuthentication ?? false);

        public string UserManualLink => Configuration?.GetParam("Manual")?.Link ?? "http://bank.example/common/img/uploaded/files/pdf/Rukovodstvo_polzovatelya_WinPhone.pdf";

        public string ArrestsInfoLink => Configuration?.GetParam("arrests")?.Link ?? "http://www.bank.example/ru/person/seizure#resolution";

        /// <summary>
        /// Only the first configured string is used; an absent parameter, absent strings or an
        /// empty array give the localized fallback.
        /// </summary>
        public string UfsOperationDetailHistoryAlert => Configuration?.GetParam("ufsOperationDetailHistoryAlert")
            ?.Strings?.FirstOrDefault() ?? LocalizeStrings.Get("Вы не можете просмотреть данную операцию через мобильное приложение. Для просмотра воспользуйтесь Web версией Сбербанк Онлайн.");

        public Version NewVersion
        {
            get
            {
                // A parsed version is kept for the lifetime of the object; a failed parse leaves
                // the field null, so each later read retries with the current configuration.
                if (_newVersion != null) return _newVersion;

                string newVersion = Configuration?.GetParam("newVersion")?.NewVersion;
                // Fails for a null or malformed string, in which case _newVersion stays null.
                System.Version.TryParse(newVersion, out _newVersion);

                return _newVersion;
            }
        }

        public List<string> HiddenStrings
        {
            get
            {
                if (_hiddenStrings != null)
                {
                    return _hiddenStrings;
                }

                // Built-in phrases come first and configured ones are appended once; the combined
                // list is then kept even if a newer configuration arrives.
                _hiddenStrings = new List<string>
                {
                    LocalizeStrings.Get("за выполнение данной операции комиссия не взимается."),
                    LocalizeStrings.Get("вы можете выполнить операцию без подтверждения в контактном центре"),
                    LocalizeStrings.Get("обратите внимание! доступный лимит для совершения операции составляет"),
                    LocalizeStrings.Get("вы превысили лимит на сумму операций перевода средств, выполняемых в течение суток"),
                    LocalizeStrings.Get("вы превысите суточный лимит для совершения переводов и оплаты услуг"),
                    LocalizeStrings.Get("за последние 24 часа вы совершили платежи и переводы на сумму"),
                    LocalizeStrings.Get("вы превысили суточный лимит денежных средств по операциям")
                };

                var hiddenStrings = Configuration?.GetParam("HiddenStrings")?.Strings ?? new string[0];
                _hiddenStrings.AddRange(hiddenStrings);

                return _hiddenStrings;
            }
        }

        public List<ReplaceableString> ReplaceableStrings
        {
            get
            {
                if (_replaceableStrings != null)
                {
                    return _replaceableStrings;
                }

                // Holds only the built-in replacement; nothing here reads the configuration.
                _replaceableStrings = new List<ReplaceableString>
                {
                    new ReplaceableString
                    {
                        Old = LocalizeStrings.Get("вы не сможете получать sms-сообщения об операциях по данному автоплатежу"),
                        New = LocalizeStrings.Get("Вы не сможете получать SMS-сообщения об операциях по данному автоплатежу, потому что к карте списания не подключена услуга «Мобильный банк». Для получения SMS-сообщений подключите услугу «Мобильный банк» через Контактный центр Сбербанка.")
                    }
                };

                return _replaceableStrings;
            }
        }

        public List<PhoneNumber> CallCenterPhoneNumbers
        {
            get
            {
                // The plan id is taken from the profile's person, then user settings, then "0".
                string userPlanId = _profileManager.Person?.TarifPlan ?? _userSettingsManager.TarifPlan ?? "0";
                List<PhoneNumber> numbers =
                    Configuration?.GetParam("tarifPlanParams")
                        ?.TarifPlans?.FirstOrDefault(x => x.Id == userPlanId)
                        ?.PhoneNumbers?.ToList();

                // The defaults apply when there is no configuration, no plan list, no matching
                // plan or a plan without numbers.
                numbers = numbers ?? _defaultCallCenterPhoneNumbers;

                // Filtering happens only when a country is known and GPS is enabled; otherwise
                // every number is returned, and the defaults are the shared list itself rather
                // than a copy.
                if (!string.IsNullOrEmpty(_geoInfoService.CountryCode) && _capabilitiesService.GpsIsEnabled)
                {
                    // Only "RUS" maps to "ru"; any other code, e.g. "DEU", keeps just the "other"
                    // entries, which can leave the list empty if the plan has none.
                    string countryCode = _geoInfoService.CountryCode == "RUS" ? "ru" : "other";
                    numbers = numbers.Where(x => x.Country == countryCode).ToList();
                }

                return numbers;
            }
        }

        public Dictionary<string, string> GetPushPlatforms()
        {
            Dictionary<string, string> urls = new Dictionary<string, string>();
            var param = Configuration?.GetParam("PushPlatformID");

            if (param?.PushPlatforms != null)
            {
                // Entries with id 0 are dropped and ids become string keys; duplicate non-zero ids
                // make ToDictionary throw.
                urls = param.PushPlatforms
                    .Where(p => p.Id != 0)
                    .ToDictionary(p => p.Id.ToString(), p => p.Url);
            }

            return urls;
        }

        public double P2PMaxLimit
        {
            get
            {
                double amount;
                string amountString = Configuration?.GetParam("p2pMaxLimit")?.Amount;
                // Parsed with the current culture; an absent or unparsable amount gives 1,000,000.
                return double.TryParse(amountString, out amount) ? amount : 1000000;
            }
        }

        /// <summary>
        /// An empty list is cached as well, so a configuration loaded after the first read is never
        /// picked up.
        /// </summary>
        public List<HintedField> HintedFieldsDocuments
            => _hintedFieldsDocuments ??
               (_hintedFieldsDocuments =
                   Configuration?.GetParam("hintedFieldsDocuments")?.HintedFields?.ToList() ??
                   new List<HintedField>());

        public List<string> HintedFieldsFilterNames
            => _hintedFieldsFilterNames ??
               (_hintedFieldsFilterNames =
                   Configuration?.GetParam("hintedFieldsFilterNames")?.Strings?.ToList() ??
                   new List<string>());

        /// <summary>
        /// These flags come only from the per-host node and are false when no node resolves.
        /// </summary>
        public bool AccountClosing => CorePermission?.AccountClosing ?? false;

        public bool Thanks => CorePermission?.Thanks ?? false;

        public bool DaldaRex => CorePermission?.DaldaRex ?? false;

        public bool CreditCardDebtInfo => CorePermission?.CreditCardDebtInfo ?? false;

        public bool CardDelivery => CorePermission?.CardDelivery ?? false;

        public string UFSHost => CorePermission?.UFSHost ?? string.Empty;

        /// <summary>
        /// Stays null when no node resolves, letting callers tell "unset" from false.
        /// </summary>
        public bool? ShowUfsHistoryOperations => CorePermission?.ShowUfsHistoryOperations;

        public bool HintedFields => CorePermission?.HintedFields ?? false;

        public bool MobileBank => CorePermission?.MobileBank ?? false;

        public bool ExtendedPermissionEnabled => CorePermission?.ExtendedPermissionEnabled ?? false;

        /// <summary>
        /// Returns null when the settings are empty or no host is set; otherwise an exact id match
        /// wins over the first id containing the host, e.g. host "a" prefers id "a" over an earlier
        /// "ba".
        /// </summary>
        public T ChooseActiveNodeSetting<T>(IEnumerable<T> nodeSettings) where T : class, INodeSetting
        {
            if (nodeSettings.IsEmpty() || string.IsNullOrEmpty(_authenticatedHost))
            {
                return null;
            }

            T result = nodeSettings.FirstOrDefault(n => n.Id.Equals(_authenticatedHost));

            if (result != null)
            {
                return result;
            }

            return nodeSettings.FirstOrDefault(n => n.Id.Contains(_authenticatedHost));
        }

        public bool BannersGroupEnabled => Configuration?.GetParam("banners")?.Enabled ?? false;

        public BannersGroupInfo BannersGroupInfo => Configuration?.GetParam("banners")?.BannersGroupInfo;

        public string LicenseAgreementLink
            => Configuration?.GetParam("licenseAgreement")?.Link ??
               "http://www.bank.example/common/img/uploaded/files/pdf/policy.pdf";

        public string AnalyticsAgreementLink
            => Configuration?.GetParam("analyticsAgreement")?.Link ??
               "http://www.bank.example/common/img/uploaded/files/pdf/pd_winphone.pdf";

        public bool LicenseAgreement => Configuration?.GetParam("licenseAgreement")?.Enabled ?? false;

        public bool AnalyticsAgreement =>
            (Configuration?.GetParam("analyticsAgreement")?.Enabled ?? false) ||
            (CorePermission?.AnalyticsAgreement ?? false);

        /// <summary>
        /// Both sides default to true, so this is false only when the parameter and the node are
        /// both present and both disabled.
        /// </summary>
        public bool BankServicesEnabled =>
            (Configuration?.GetParam("bankServices")?.Enabled ?? true) ||
            (CorePermission?.BankServices ?? true);

        /// <summary>
        /// Defaults to 2 when the bank-services block or its count is absent.
        /// </summary>
        public int GeneralBankServicesCount => Configuration?.GetParam("bankServices")?.BankServicesInfo?.GeneralBankServicesCount ?? 2;

        public List<BankServiceType> GeneralBankServices
        {
            get
            {
                var services = Configuration?.GetParam("bankServices")?.BankServicesInfo?.GeneralBankServices;
                var result = services?.ToList();
                if (result == null)
                {
                    // Fallback used when the parameter lists no services: account and card,
                    // matching the AllBankServices fallback.
                    result = new List<BankServiceType> { BankServiceType.Account, BankServiceType.Card };
                }
                return result;
            }
        }

        public List<BankServiceType> AllBankServices
        {
            get
            {
                var services = Configuration?.GetParam("bankServices")?.BankServicesInfo?.AllBankServices;
                var result = services?.ToList();
                if (result == null)
                {
                    result = new List<BankServiceType> { BankServiceType.Account, BankServiceType.Card };
                }
                return result;
            }
        }

        protected Param Personalization => Configuration?.GetParam("personalization");

        /// <summary>
        /// The personalization block can be switched on globally or per host; individual features
        /// are checked in PersonalizationParamEnabled.
        /// </summary>
        public bool PersonalizationEnabled => (Personalization?.Enabled ?? false) ||
                                              (CorePermission?.Personalization ?? false);

        public bool GroupsSortEnabled => PersonalizationParamEnabled("groupSort");

        public List<SortingMultiplier> GroupsSortMultipliers => Personalization?.GetParam("groupSort")
                                                                    ?.SortingMultipliers?.ToList() ??
                                                                new List<SortingMultiplier>();

        public bool ProductsSortEnabled => PersonalizationParamEnabled("productsSort");

        public List<SortingMultiplier> ProductsSortMultipliers => Personalization?.GetParam("productsSort")
                                                                      ?.SortingMultipliers?.ToList() ??
                                                                  new List<SortingMultiplier>();

        public int DecrementStatisticValue
        {
            get
            {
                var value = Personalization?.GetParam("decrementStatistic")?.Value;
                int result;
                // An absent or non-integer value gives 2.
                return int.TryParse(value, out result) ? result : 2;
            }
        } 

        public bool ClusteringEnabled => PersonalizationParamEnabled("clustering");

        public bool HideEmptyGroupEnabled => PersonalizationParamEnabled("hideEmptyGroup");

        public bool IsShortStateEnabled => PersonalizationParamEnabled("groupShortState");

        public bool CollectDataEnabled => PersonalizationParamEnabled("collectData");    

        /// <summary>
        /// A personalization feature needs the overall switch, the user's own personalization
        /// setting, and then the sub-parameter enabling the app's test group.
        /// </summary>
        private bool PersonalizationParamEnabled(string name)
        {
            if (PersonalizationEnabled && _userSettingsManager.PersonalizationIsEnabledCurent)
            {
                return Personalization?.GetParam(name)?.IsEnabledFor(_appInfo.TestGroupType) ?? false;
            }   
            return false;
        }

        /// <summary>
        /// Only logout-level or stronger cleaning clears the host; configuration and cached lists
        /// survive, while ChooseActiveNodeSetting returns null until a new host is set.
        /// </summary>
        public void Clean(CleaningState state)
        {
            if (state >= CleaningState.LogoutCleaning)
            {
                _authenticatedHost = string.Empty;
            }
        }

        /// <summary>
        /// Further node-only flags, false when no node resolves for the current host.
        /// </summary>
        public bool GovernmentServices => CorePermission?.GovernmentServices ?? false;
        public bool PensionTransfer => CorePermission?.PensionTransfer ?? false;
        public bool PensionCertificate => CorePermission?.PensionCertificate ?? false;
    }
}
