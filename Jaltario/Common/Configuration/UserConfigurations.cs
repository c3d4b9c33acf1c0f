/*
 * Answers feature-permission questions for the current user by looking up lowercase keys in a
 * permission dictionary. The dictionary comes from one of two sources: a cached copy that
 * LoadCache reads from user settings, or a server copy that LoadPermissions fetches. Once the
 * server copy exists it is used in place of the cache. LoadPermissions tries the extended request
 * when app configuration enables it and falls back to the plain request. It then saves a
 * successful result to user settings for a later LoadCache. Clean at Load or above drops both
 * copies, and until either is loaded every property returns PermissionValue.None.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Utils;
using Jaltario.RequestManagers.Erib;
namespace Jaltario.Common.Configuration
{
    public class UserConfigurations : IUserConfigurations, ICleanable
    {
        private readonly IUserSettings _userSettings;
        private readonly IAppConfigurations _appConfigurations;
        private readonly IEribRequestManager _eribRequestManager;
        private Dictionary<string, PermissionValue> _cachePermissions;
        private Dictionary<string, PermissionValue> _serverPermissions;


        /// <summary>
        /// The server set replaces the cache as a whole and the two are not merged, so a key found
        /// only in the cache is no longer seen once server data is loaded.
        /// </summary>
        private Dictionary<string, PermissionValue> _permissions
        {
            get { return _serverPermissions ?? _cachePermissions; }
        }

        /// <summary>
        /// In two-key properties the first argument is the old key and the second the new key; the
        /// new key is checked first.
        /// </summary>
        public PermissionValue SyncContactPermission
        {
            get { return GetPermission("contactsync", "ContactSyncService"); }
        }

        public PermissionValue MailPermission
        {
            get { return GetPermission("mail", "ClientMailManagment"); }
        }

        public PermissionValue SbtWidgetPermission
        {
            get { return GetPermission("sbtwidget"); }
        }

        public PermissionValue DisplayMethodNotifyPushMApi
        {
            get { return GetPermission("displaymethodnotifpushmapi", "ViewMAPIPushNotifyOptionService"); }
        }
        public PermissionValue DisplayMethodNotifyPushMApiWP
        {
            get { return GetPermission("displaymethodnotifpushmapiwp", "ViewMAPIPushNotifyOptionWinPhoneService"); }
        }

        public PermissionValue PensionServicePermission
        {
            get { return GetPermission("PensionServiceMAPI"); }
        }

        public PermissionValue PensionTransferPermission
        {
            get { return GetPermission("PensionTransferWinPhone"); }
        }

        public PermissionValue PensionReportPermission
        {
            get { return GetPermission("PensionReportWinPhone"); }
        }

        public PermissionValue CreditCardDebtInfoPermission
        {
            get { return GetPermission("CreditCardDebtInfoMP", "GetCreditCardDebtsMobileApp"); }
        }

        public PermissionValue LoyaltyService
        {
            get { return GetPermission("LoyaltyExternal", "LoyaltyService"); }
        }

        public PermissionValue AlfPermission
        {
            get { return GetPermission("FinanceCategories", "CategoriesCostsService"); }
        }

        public PermissionValue MobileBankRegistration
        {
            get { return GetPermission("MobileBankRegistration"); }
        }

        public PermissionValue DisplayInputLine900
        {
            get { return GetPermission("displayInputLine900"); }
        }

        public PermissionValue TargetsPermission
        {
            get { return GetPermission("Targets", "TargetsService"); }
        }

        public PermissionValue WalletLogin
        {
            get { return GetPermission("WalletLogin", "WalletLogin"); }
        }
        public PermissionValue OmniChannelHistoryService
        {
            get { return GetPermission("OmniChannelHistoryService"); }
        }
        public PermissionValue ClientPromoCodeMobile
        {
            get { return GetPermission("ClientPromoCodeMobile"); }
        }

        public PermissionValue CreatePromoAccountOpeningClaimMobileService
        {
            get { return GetPermission("CreatePromoAccountOpeningClaimMobileService"); }
        }

        public UserConfigurations(IEribRequestManager eribRequestManager, IAppConfigurations appConfigurations,
            IUserSettings userSettings)
        {
            _userSettings = userSettings;
            _appConfigurations = appConfigurations;
            _eribRequestManager = eribRequestManager;
        }

        public async Task LoadCache()
        {
            // Replaces only the cached set; server permissions already loaded still take
            // precedence over it.
            _cachePermissions = await _userSettings.GetLastUserPermissions();
        }

        /// <summary>
        /// A single permit makes concurrent LoadPermissions calls run one after another, so a
        /// waiting caller then sees _serverPermissions already set and sends no request.
        /// </summary>
        private readonly SemaphoreSlim _getPermissionsSyncLock = new SemaphoreSlim(1, 1);

        public async Task LoadPermissions()
        {
            await _getPermissionsSyncLock.WaitAsync();
            try
            {
                // After one successful load this method makes no further requests until Clean
                // clears the server set.
                if (_serverPermissions == null)
                {
                    if (_appConfigurations.ExtendedPermissionEnabled)
                    {
                        var response = await _eribRequestManager.ExtendedPermissionsRequest();
                        _serverPermissions = GeneratePermissionDictionary(response);
                    }
                    // Reached when the extended request is disabled or its response failed,
                    // meaning a non-success status or a null permission list.
                    if (_serverPermissions == null)
                    {
                        var response = await _eribRequestManager.PermissionsRequest();
                        _serverPermissions = GeneratePermissionDictionary(response);
                    }
                    // When both requests fail nothing is saved, and lookups keep falling back to
                    // the cached set.
                    if (_serverPermissions != null)
                    {
                        await _userSettings.SetLastUserPermissions(_serverPermissions);
                    }
                }
            }
            finally
            {
                _getPermissionsSyncLock.Release();
            }
        }

        private Dictionary<string, PermissionValue> GeneratePermissionDictionary<T>(PermissionsResponse<T> response) where T : IPermission
        {
            // Only GeneralCode.Code_0 counts as success; any other status, or a null list, yields
            // null so the caller can try the next request.
            if (response.Status.Code != GeneralCode.Code_0 || response.Permissions == null) return null;
            var permissionDictionary = new Dictionary<string, PermissionValue>();
            foreach (var data in response.Permissions)
            {
                // Keys are lowercased and the first entry wins, so "Mail" followed by "mail" keeps
                // the value of "Mail".
                var key = data.Key.ToLower();
                if (!permissionDictionary.ContainsKey(key)) permissionDictionary.Add(key, data.GetPermissionValue());
            }
            return permissionDictionary;
        }

        private PermissionValue GetPermission(string key)
        {
            return GetPermission(key, PermissionValue.None);
        }

        private PermissionValue GetPermission(string oldKey, string newKey)
        {
            // A null default serves as the "not found" marker for the new key; e.g. MailPermission
            // looks up "clientmailmanagment", then "mail", and returns None if neither is present.
            return GetPermission(newKey, (PermissionValue)null) ?? GetPermission(oldKey, PermissionValue.None);
        }

        private PermissionValue GetPermission(string key, PermissionValue defaultValue)
        {
            // Null when neither LoadCache nor LoadPermissions has produced a dictionary, or after
            // Clean.
            if (_permissions == null) return defaultValue;
            // Lowercased to match the keys that GeneratePermissionDictionary builds, so the
            // callers' mixed-case keys such as "PensionServiceMAPI" still match.
            var lowKey = key.ToLower();
            if (!_permissions.ContainsKey(lowKey)) return defaultValue;
            return _permissions[lowKey];
        }
        public void Clean(CleaningState state)
        {
            // Relies on CleaningState ordering, so Load and every later state clear permissions
            // and the next LoadPermissions fetches again.
            if (state >= CleaningState.Load)
            {
                _serverPermissions = null;
                _cachePermissions = null;
            }
        }
    }
}
