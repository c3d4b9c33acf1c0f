/*
 * Drives the push-message workflow for an app. It keeps the push address and user hash in local
 * storage and builds a security token from them. That token is cached until any of its inputs
 * changes. GetMessages pages through the server with a persisted sync token and hands each batch
 * to the event handler. It acknowledges saved messages and keeps unsent acknowledgements in
 * storage so a later page can retry them. The public calls log server failures instead of
 * throwing, except SetRegistrationId, which lets an event-handler failure through.
 */
using System;
using System.Linq;
using melbeTro.Core.DefaultImplementations;
using melbeTro.Core.Interfaces;
using melbeTro.Core.Helpers;
using ILogger = melbeTro.Core.Interfaces.ILogger;

namespace melbeTro.Core {
    public class MelbeTroStrategy : IMelbeTroStrategy {
        private readonly IMelbeTroClient _melbeTroClient;
        private ILogger _logger;
        private readonly IAlritiaStrategySettings _settings;
        private readonly IAlritiaStrategyEventHandler _eventHandler;
        private ILocationProvider _locationProvider;
        private readonly ILocalStorage _store;
        /// <summary>
        /// Cached token, rebuilt by SecurityToken whenever _tokenData changes.
        /// </summary>
        private string _securityToken;
        /// <summary>
        /// Starts as the default struct with all fields null. Once a push address is stored, the
        /// first comparison differs and the first read always builds a token.
        /// </summary>
        private TokenData _tokenData;
        private ISecurityTokenBuilder _securityTokenBuilder;

        public MelbeTroStrategy(IMelbeTroClient melbeTroClient, ISecurityTokenBuilder securityTokenBuilder, ILocalStorage store, IAlritiaStrategySettings settings,IAlritiaStrategyEventHandler eventHandler, ILocationProvider locationProvider = null, ILogger logger = null)
        {
            _securityTokenBuilder = securityTokenBuilder;
            _logger = logger;

            // Missing logger and location provider are replaced with no-op versions, so no later
            // call needs a null check.
            if (_logger == null) {
                _logger = new EmptyLogger();
            }

            _locationProvider = locationProvider;

            if (_locationProvider == null)
            {
                _locationProvider = new EmptylocationProvider();
            }

            _store = store;
            _eventHandler = eventHandler;
            _settings = settings;
            _melbeTroClient = melbeTroClient;
        }

        public bool HasPushAddress { get { return !string.IsNullOrEmpty(_store.PushAddress); } }

        private string SecurityToken
        {
            get
            {
                // Without a push address no token exists, and callers treat null as "do nothing".
                if (string.IsNullOrEmpty(_store.PushAddress))
                {
                    _logger.Debug("No push address - skipping token generation");
                    return null;
                }

                // Every read takes a fresh snapshot, including the current location. The location
                // is compared even when IsLocationEnabled is off, so a changed position rebuilds
                // the token without putting the position into it.
                var tokenData = new TokenData(_store.PushAddress, _store.UserHash, _settings.ProviderUid, _settings.AppPackage, _locationProvider.GetCurrentLocation());
                if (!_tokenData.Equals(tokenData))
                {
                    _securityToken = null;
                    _tokenData = tokenData;
                }

                if (string.IsNullOrEmpty(_securityToken))
                {
                    // The fields are set on the builder returned by Clear(), so no earlier values
                    // carry over into this token.
                    var securityTokenBuilder = _securityTokenBuilder.Clear();

                    securityTokenBuilder.PushAddress(_tokenData.RegistrationId).UserHash(_tokenData.UserHash)
                        .ProviderUid(_tokenData.ProviderUid).AppPackage(_tokenData.AppPackage);


                    // The location may be null here, for example from EmptylocationProvider, and
                    // is still passed to the builder.
                    if (_settings.IsLocationEnabled)
                    {
                        _logger.Debug("Setting location in security token: " + _tokenData.CurrentLocation);
                        securityTokenBuilder.GeoCoordinate(_tokenData.CurrentLocation);
                    }

                    _securityToken = securityTokenBuilder.Build();
                }
                return _securityToken;
            }
        }

        /// <summary>
        /// Sets user hash. Implementations of IAlritiaStrategyEventHandler interface will be notified to reload message content.
        /// </summary>
        public void SetUserHash(string userHash) {
            _logger.Debug("SetUserHash(userHash: " + userHash.ToLog() + ")");

            _store.UserHash = userHash;
            // Each SecurityToken read rechecks the snapshot. With unchanged inputs the cached
            // token comes back, so the handler and the server get the same value.
            if (!string.IsNullOrEmpty(SecurityToken)) {
                _eventHandler.OnSecurityTokenChanged(SecurityToken);

                try {
                    _melbeTroClient.UpdateSecurityToken(SecurityToken);
                }
                catch (Exception ex) {
                    _logger.Error("Failed to update token", ex);
                }
            }
            else {
                _logger.Debug("SetUserHash is not updating securtity token");
            }
        }

        /// <summary>
        /// Sets registration id (from push server). Implementations of IAlritiaStrategyEventHandler interface will be notified to reload message content.
        /// </summary>
        public void SetRegistrationId(string registrationId) {
            _logger.Debug("SetRegistrationId(registrationId: " + registrationId.ToLog() + ")");

            // The address is stored before reading SecurityToken, so the token reflects the new
            // id. An empty id makes the handler receive null, and the fetch that follows returns
            // at once.
            _store.PushAddress = registrationId;
            _eventHandler.OnSecurityTokenChanged(SecurityToken);
            GetMessages(null);
        }

        public void GetMessages(string sessionKey) {
            try{
                // Enter comes first and Exit sits in finally, so the pair stays balanced on the
                // early return and on exceptions.
                _melbeTroClient.Enter();
                _logger.Debug("GetMessages(sessionKey: " + sessionKey.ToLog() + ")", LoggingTags.Persistent);
                if (string.IsNullOrEmpty(SecurityToken)) {
                    _logger.Debug("GetMessages ignored - security token is empty", LoggingTags.Persistent);
                    return;
                }

                var needYetAnotherRequest = true;
                // The sync token is stored per server URI, so switching servers starts without
                // one.
                var syncToken = _store.GetValue(_melbeTroClient.PushServerUriHash);

                // Example: the first page returns NextSyncToken "t2" with NeedYetAnotherRequest
                // true. "t2" is saved and the next request uses it. A page with
                // NeedYetAnotherRequest false ends the loop.
                while (needYetAnotherRequest) {
                    var response = GetMessagesStep(sessionKey, syncToken);
                    if (response != null) {
                        // Each token is saved as soon as it arrives, so a later failed page
                        // resumes from the last good one. An empty token keeps the previous value.
                        if (!string.IsNullOrEmpty(response.NextSyncToken)) {
                            _store.SetValue(_melbeTroClient.PushServerUriHash, response.NextSyncToken);
                            syncToken = response.NextSyncToken;
                        }
                        needYetAnotherRequest = response.NeedYetAnotherRequest;
                    }
                    else {
                        _logger.Debug("Messages saving stopped/complete");
                        needYetAnotherRequest = false;
                    }
                }
            }
            finally{
                _melbeTroClient.Exit();
            }
            
        }

        /// <summary>
        /// Reads the token once so every call in this step uses the same value. Any exception is
        /// logged and turned into null, which ends the caller's loop.
        /// </summary>
        private MelbeTroClient.GetMessagesServerResponse GetMessagesStep(string sessionKey, string syncToken) {
            try {
                var securityToken = SecurityToken;
                _logger.Debug("GetMessagesStep(sessionKey: " + sessionKey.ToLog() + ", syncToken: " + syncToken.ToLog() + ")", LoggingTags.Persistent);
                var responseFromServer = _melbeTroClient.GetMessages(securityToken, syncToken, sessionKey);
                // A page without a message list is still returned, so the caller keeps paging by
                // its flags.
                if (responseFromServer?.MessageList != null) {
                    _logger.Debug("securedMessagesAvailable: " + responseFromServer.SecuredMessagesAvailable, LoggingTags.Persistent);
                    _logger.Debug("needYetAnotherRequest: " + responseFromServer.NeedYetAnotherRequest, LoggingTags.Persistent);
                    _logger.Debug("nextSyncToken: " + responseFromServer.NextSyncToken, LoggingTags.Persistent);
                    _logger.Debug("needSessionKey: " + responseFromServer.NeedSessionKey, LoggingTags.Persistent);
                    _logger.Debug("messagesCount: " + responseFromServer.MessageList.Length, LoggingTags.Persistent);
                    if (responseFromServer.MessageList.Length > 0) {
                        _logger.Debug("messageIds: " + string.Join(", ", responseFromServer.MessageList.Select(m => m.MessageId)), LoggingTags.Persistent);
                    }


                    _logger.Debug("Reading pending messages to nofity received from store.", LoggingTags.Persistent);
                    // Ids left from an earlier failed acknowledgement are sent first. They are
                    // cleared only after the call returns, so a throw leaves them stored for the
                    // next step.
                    if (!string.IsNullOrEmpty(_store.PendingMessagesReceived))
                    {
                        _logger.Debug("We have pending messages to nofity received.",LoggingTags.Persistent);
                        _melbeTroClient.NotifyMessagesReceived(securityToken, _store.PendingMessagesReceived);
                        _store.PendingMessagesReceived = string.Empty;
                        _logger.Debug("Pending messages ids was sent.", LoggingTags.Persistent);
                    }
                    else
                    {
                        _logger.Debug("No pending messages to nofity received.", LoggingTags.Persistent);
                    }

                    if (responseFromServer.MessageList.Length > 0) {

                        // Receipt is acknowledged only when the handler reports a successful save.
                        if (_eventHandler.OnSave(responseFromServer.MessageList)) {
                            
                            var ids = responseFromServer.MessageList.Select(item => item.MessageId).ToArray();
                            // The ids are stored before the call and cleared after it, so if the
                            // call throws they stay pending for the flush above.
                            _store.PendingMessagesReceived = String.Join(";", ids);
                            _melbeTroClient.NotifyMessagesReceived(securityToken, _store.PendingMessagesReceived);
                            _store.PendingMessagesReceived = string.Empty;
                            _logger.Debug("Marked as received (message ids): " + string.Join(", ", ids));
                        }
                        else {
                            _logger.Debug("OnSave was failed from user code. Server notification about received messages skipped.", LoggingTags.Persistent);
                        }
                    }

                    // Raised for every page that reports secured messages, so one fetch can raise
                    // it more than once.
                    if (responseFromServer.SecuredMessagesAvailable) {
                        _eventHandler.OnUserHashRequired();

                        _logger.Debug("There are some secured messages on the server - user hash required.");
                    }
                }
                else {
                    _logger.Debug("No messages are received from server.", LoggingTags.Persistent);
                }

                return responseFromServer;
            }
            catch (Exception ex) {
                _logger.Error("Failed getting data from server", ex, LoggingTags.Persistent);
                return null;
            }
        }

        public void NotifyMessagesRead(string[] readMessageIds)
        {
            try
            {
                // A null array throws inside the try and is only logged.
                _logger.Debug("NotifyMessagesRead has been called: " + string.Join(", ", readMessageIds));
                _melbeTroClient.NotifyMessagesRead(SecurityToken, readMessageIds);
            }
            catch (Exception ex)
            {
                // Logs the whole exception chain through the helper rather than a single Error
                // call.
                ex.OutputExceptionToLog("Failed sending data to server", _logger);
            }
        }

        public void ResetNewMessageCounter() {
            try {
                _logger.Debug("ResetNewMessageCounter has been called");
                _melbeTroClient.ResetNewMessageCounter(SecurityToken);
            }
            catch (Exception ex) {
                ex.OutputExceptionToLog("Failed sending data to server", _logger);
            }
        }

        public void SetSubscriptionStatus(bool subscriptionStatus) {
            try {
                _logger.Debug("Subscription status has been set: " + subscriptionStatus);
                _melbeTroClient.SetSubscriptionStatus(SecurityToken, subscriptionStatus);
            }
            catch (Exception ex) {
                ex.OutputExceptionToLog("Failed sending data to server", _logger);
            }
        }


        /// <summary>
        /// Snapshot of every input to the security token, used to tell when the cached token must
        /// be rebuilt.
        /// </summary>
        private struct TokenData
        {
            public readonly string RegistrationId;
            public readonly string UserHash;
            public readonly string ProviderUid;
            public readonly string AppPackage;
            public readonly GeoCoordinate? CurrentLocation;

            public TokenData(string registrationId, string userHash, string providerUid, string appPackage, GeoCoordinate? currentLocation)
            {
                RegistrationId = registrationId;
                UserHash = userHash;
                ProviderUid = providerUid;
                AppPackage = appPackage;
                CurrentLocation = currentLocation;
            }
            
            public bool Equals(TokenData other)
            {
                // Strings compare ordinally and the location through Nullable equality, so a null
                // location differs from any present one.
                return string.Equals(RegistrationId, other.RegistrationId) && string.Equals(UserHash, other.UserHash) && string.Equals(ProviderUid, other.ProviderUid) && string.Equals(AppPackage, other.AppPackage) && CurrentLocation.Equals(other.CurrentLocation);
            }

            public override bool Equals(object obj)
            {
                if (ReferenceEquals(null, obj)) return false;
                return obj is TokenData && Equals((TokenData) obj);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    var hashCode = (RegistrationId != null ? RegistrationId.GetHashCode() : 0);
                    hashCode = (hashCode*397) ^ (UserHash != null ? UserHash.GetHashCode() : 0);
                    hashCode = (hashCode*397) ^ (ProviderUid != null ? ProviderUid.GetHashCode() : 0);
                    hashCode = (hashCode*397) ^ (AppPackage != null ? AppPackage.GetHashCode() : 0);
                    // A null location hashes like a default coordinate; Equals still tells them
                    // apart, which a hash may do.
                    hashCode = (hashCode*397) ^ (CurrentLocation.GetValueOrDefault().GetHashCode());
                    return hashCode;
                }
            }
        }
    }
}
