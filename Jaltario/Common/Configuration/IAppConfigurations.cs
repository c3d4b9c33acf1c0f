/*
 * Read-only view of the application-wide configuration: feature switches, links, limits and lists.
 * Most properties carry a trailing comment with the configuration key they mirror. Loading goes
 * through LoadConfiguration and the asynchronous LoadCache, and the session host is recorded
 * through SetAuthenticatedHost. Apart from AuthenticatedHost and IsMigrated every property is
 * get-only, so callers cannot change settings through this interface.
 */
using System;
using System.Collections.Generic;
using Jaltario.Common.Configuration.AppConfigSetting;

namespace Jaltario.Common.Configuration
{
    public interface IAppConfigurations
    {
        void LoadConfiguration();
        System.Threading.Tasks.Task LoadCache();
        void SetAuthenticatedHost(string host);

        /// <summary>
        /// The host the session authenticated on; setting it is SetAuthenticatedHost.
        /// </summary>
        string AuthenticatedHost { get; set; }

        /// <summary>
        /// True once the session moved to another host; AuthService.Reset clears it.
        /// </summary>
        bool IsMigrated { get; set; }

        #region AppConfigurations

        bool BetaIsEnabled { get; } //future feature for app -> isBeta()

        bool MarketplaceIsEnabled { get; } // marketplaceEnabled

        bool P2PAutoTransfer { get; } // p2pAutoTransfer

        bool QrCode { get; } // qrCode

        bool Votch { get; } // votchEnabled

        bool MessengerEnable { get; } // messengerEnabled

        bool Arrests { get; } // arrestsEnabled

        bool NextBestAction { get; } // nextBestActionEnabled

        bool MobileBankDisabling { get; } //mobileBankDisablingEnabled

        bool StandIsEnabled { get; } // standEnabled

        bool PromoterIsEnabled { get; } // promoterEnabled

        bool EnabledPromoterMessage { get; } // messagePromoterEnabled

        bool PromoterRegistrationEnabled { get; } // promoterRegistrationEnabled

        bool PromoterAuthentionEnabled { get; } // promoterAuthentionEnabled

        bool HistorySearchEnabled { get; } // historySearchEnabled

        bool ThanksNew { get; } // thanksNew

        string UserManualLink { get; } // userManual

        string ArrestsInfoLink { get; } // arrestsInfo

        string UfsOperationDetailHistoryAlert { get; } // ufsOperationDetailHistoryAlert

        /// <summary>
        /// Typed as System.Version, which compares component by component, so 1.10 ranks above 1.9
        /// where a plain string comparison would not.
        /// </summary>
        Version NewVersion { get; } // newVersion

        double P2PMaxLimit { get; } // p2pMaxLimit

        int HistoryPaginationSize { get; } // historyPaginationSize

        bool AccountClosing { get; } // accountClosingEnabled

        bool TargetClosing { get; } // targetClosingEnabled

        bool OmniChannelHistory { get; } // omniChannelHistoryEnabled

        bool CreditCardDebtInfo { get; } // creditCardDebtInfoEnabled

        bool CardDelivery { get; } // cardDeliveryEnabled

        bool DaldaRex { get; } // telecomEnabled

        bool Thanks { get; } // thanksEnabled

        string UFSHost { get; } // ufsHost

        /// <summary>
        /// Nullable, unlike the other switches, so null stands apart from an explicit false and
        /// callers must handle all three states.
        /// </summary>
        bool? ShowUfsHistoryOperations { get; } // showUfsHistoryOperations

        bool HintedFields { get; } // suggestionEnabled

        bool MobileBank { get; } // mobileBankEnabled

        bool ExtendedPermissionEnabled { get; } // isExtendedPermissionEnabled

        bool PromoDepositOpening { get; } // promoDepositOpeningEnabled

        /// <summary>
        /// The class and INodeSetting constraints give the method each item's Id and let it return
        /// the caller's own setting type rather than the interface.
        /// </summary>
        T ChooseActiveNodeSetting<T>(IEnumerable<T> nodeSettings) where T : class, AppConfigSetting.INodeSetting;

        #endregion AppConfigurations

        #region AtmTabConfigurations

        bool BannersGroupEnabled { get; } // bannersGroupEnabled

        BannersGroupInfo BannersGroupInfo { get; } // bannersGroupInfo 

        #endregion AtmTabConfigurations

        #region HistoryTabConfigurations

        bool BankServicesEnabled { get; } // bankServicesEnabled

        int GeneralBankServicesCount { get; } // generalBankServicesCount

        #endregion HistoryTabConfigurations

        #region OperationAgreementConfigurations

        bool LicenseAgreement { get; } // licenseAgreement

        bool AnalyticsAgreement { get; } // analyticsAgreement

        string LicenseAgreementLink { get; } // licenseAgreementLink

        string AnalyticsAgreementLink { get; } // analyticsAgreementLink

        #endregion OperationAgreementConfigurations

        #region AtmTabSortConfigurations

        bool PersonalizationEnabled { get; } // personalizationEnabled

        bool GroupsSortEnabled { get; } // groupsSortEnabled

        bool ProductsSortEnabled { get; } // productsSortEnabled

        int DecrementStatisticValue { get; } // decrementStatisticValue

        bool ClusteringEnabled { get; } // clusteringEnabled

        bool HideEmptyGroupEnabled { get; } // hideEmptyGroupEnabled

        bool IsShortStateEnabled { get; } // isShortStateEnabled

        bool CollectDataEnabled { get; } // collectDataEnabled

        #endregion AtmTabSortConfigurations

        #region GovernmentService

        bool GovernmentServices { get; } //GovernmentServiceEnabled

        #endregion GovernmentService

        #region Pension

        bool PensionTransfer { get; } //pensionTransfer

        bool PensionCertificate { get; } //pensionCertificate

        #endregion Pension

        // Read by callers and held by AppConfigurations.
        List<PhoneNumber> CallCenterPhoneNumbers { get; }

        /// <summary>
        /// Both lists hold BankServiceType values; that enum has several aliases sharing one value,
        /// so for example Account and AccountOpening compare equal.
        /// </summary>
        List<Jaltario.Common.Models.BankServiceType> GeneralBankServices { get; }

        List<Jaltario.Common.Models.BankServiceType> AllBankServices { get; }

        Dictionary<string, string> GetPushPlatforms();

        List<SortingMultiplier> GroupsSortMultipliers { get; }

        List<SortingMultiplier> ProductsSortMultipliers { get; }

        List<string> HiddenStrings { get; }

        /// <summary>
        /// HintedFieldsDocuments and HintedFieldsFilterNames sit next to the HintedFields switch;
        /// IHintedFieldsDataSource keeps hint values per document string.
        /// </summary>
        List<HintedField> HintedFieldsDocuments { get; }

        List<string> HintedFieldsFilterNames { get; }

        List<ReplaceableString> ReplaceableStrings { get; }
    }
}
