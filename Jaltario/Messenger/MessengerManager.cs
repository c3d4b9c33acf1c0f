/*
 * Runs a client chat session: it registers a session, sends client messages with retries, polls
 * the server for events and keeps every message in the chat data source. Sending first stores the
 * message locally and then posts it; failed posts go onto a concurrent queue that a single
 * background send loop drains, guarded by an interlocked flag. ReadStart sets the read flag, arms
 * a five-minute session-renewal timer and starts a long-running read loop that polls until the
 * flag clears or the session ends. Incoming events are filtered, marked read, saved, then
 * published to subscribers or turned into push notifications. Clean resets all per-user state.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Configuration;
using Jaltario.Common.Extensions;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Core.Bootstrapper;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Core.Services;
using Jaltario.RequestManagers.Erib;

namespace Jaltario.Messenger
{
    public class MessengerManager : IMessengerManager, ICleanable
    {
        /// <summary>
        /// Info value a rating notification must carry for PublishRating to raise the rating-ready
        /// message.
        /// </summary>
        private const string ClientQualityRate = "MESSAGE.CLIENT.QUALITY.RATE";
        private const string CurrentLanguageCode = "ru";
        /// <summary>
        /// Used both as the retry dialog text in RegisterProcess and as the body of
        /// _registerErrorMessage.
        /// </summary>
        private readonly string _errorMessage = LocalizeStrings.Get("Чат недоступен. Вы можете задать вопрос по номеру 900 или +7 495 500 55 50 (при нахождении за рубежом). Приносим извинения за доставленные неудобства.");
        /// <summary>
        /// Wait in SendLoop after a failed or null send before the same message is tried again;
        /// ReadDelay plays the same role after a failed read.
        /// </summary>
        private const int SendDelay = 3000;
        private const int ReadDelay = 2000;
        /// <summary>
        /// Keys are the whitelist for system events in MessageValidation, where only key presence
        /// counts; texts win over the server dictionary in GetStandartMessageAsync, but only when
        /// they are non-empty.
        /// </summary>
        private readonly Dictionary<string, string> SystemMessagesValid =
            new Dictionary<string, string>
            {
                {"SYSTEM.CLIENT.CHANGE.OPERATOR", LocalizeStrings.Get("Осуществляется перевод на другого оператора")},
                { "MESSAGE.CLIENT.THANK.FOR.SERVICES", LocalizeStrings.Get("")}
            };

        /// <summary>
        /// Built once and published as a system chat event when RegisterEndAsync throws
        /// MessengerRegisterException.
        /// </summary>
        private readonly ChatEvent _registerErrorMessage;
        private readonly IUserSettings _userSettings;
        private readonly IImageManager _imageManager;
        private readonly ISessionTimer _sessionTimer;

        private readonly IMessengerRequestManager _messengerRequestManager;
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IChatMessagesDataSource _dataSource;
        private readonly IEventAggregator _eventAggregator;
        private readonly IPushService _pushService;
        private readonly IMessengerAnalytics _messengerAnalytics;
        private readonly IMessageDialogService _messageDialogService;
        /// <summary>
        /// Lets only one avatar download run at a time.
        /// </summary>
        private readonly SemaphoreSlim _awatarDownloadSemaphore;
        /// <summary>
        /// Serializes GetStandartMessageAsync so only one caller loads the dictionary at a time.
        /// </summary>
        private readonly SemaphoreSlim _dictionarySemaphore;
        /// <summary>
        /// Run flag of ReadLoop; cleared by ReadStop, by Clean, by a rating notification and by
        /// session expiry or failure.
        /// </summary>
        private bool _toRead;
        /// <summary>
        /// Null until the first successful load; a failed load leaves it null, so the next lookup
        /// tries again.
        /// </summary>
        private Dictionary<string, string> _standartMessagesDictionary;
        /// <summary>
        /// Replaced by a new empty queue rather than cleared, in SendingErrorAction and Clean; a
        /// running SendLoop then sees an empty queue and ends.
        /// </summary>
        private ConcurrentQueue<ChatEvent> _sendingMessageQueue = new ConcurrentQueue<ChatEvent>();
        /// <summary>
        /// Guid.Empty means no renewal timer is registered.
        /// </summary>
        private Guid _timerId;
        /// <summary>
        /// 1 while a send loop runs, 0 otherwise; changed only through Interlocked.
        /// </summary>
        private int _sendLoopRunning;

        private IMessengerChatRegistrator _registrator;
        /// <summary>
        /// Resolved from the container on first use and cached; Clean drops it, so the next use
        /// resolves it again.
        /// </summary>
        private IMessengerChatRegistrator Registrator => _registrator ?? (_registrator = IoC.Get<IMessengerChatRegistrator>());

        public MessengerManager(
            IMessengerRequestManager messengerRequestManager,
            IEventAggregator eventAggregator,
            IEribRequestManager eribRequestManager,
            IChatMessagesDataSource dataSource,
            IUserSettings userSettings,
            IMessageDialogService messageDialogService,
            IImageManager imageManager,
            ISessionTimer sessionTimer,
            IPushService pushService,
            IMessengerAnalytics analyticsManager)
        {
            _messengerRequestManager = messengerRequestManager;
            _eventAggregator = eventAggregator;
            _eribRequestManager = eribRequestManager;
            _dataSource = dataSource;
            _userSettings = userSettings;
            _imageManager = imageManager;
            _sessionTimer = sessionTimer;
            _pushService = pushService;
            _messengerAnalytics = analyticsManager;
            _messageDialogService = messageDialogService;
            _awatarDownloadSemaphore = new SemaphoreSlim(1, 1);
            _dictionarySemaphore = new SemaphoreSlim(1, 1);
            _messengerAnalytics.Init(GetType());
            _registerErrorMessage = new ChatEvent
            {
                Owner = "system",
                Message = _errorMessage
            };
        }

        /// <summary>
        /// Callback of the periodic timer; it renews the session and reports any non-zero status
        /// code as an ERIB error.
        /// </summary>
        private async void RenewTimerTick(int milliseconds)
        {
            var result = await _eribRequestManager.RenewSession();
            if (result.Status.Code != 0)
            {
                _messengerAnalytics.SendAnalyticsEvent(EventId.ERIBError, Behavior.Error);
            }
        }

        /// <summary>
        /// Lookup order: a local entry with non-empty text, then the server dictionary, loaded on
        /// first need. Returns null when the key is in neither or the load failed.
        /// </summary>
        public async Task<string> GetStandartMessageAsync(string key)
        {
            await _dictionarySemaphore.WaitAsync();
            try
            {
                if (SystemMessagesValid.ContainsKey(key) && !string.IsNullOrEmpty(SystemMessagesValid[key]))
                    return SystemMessagesValid[key];

                if (_standartMessagesDictionary == null)
                    await LoadStandartMessagesAsync();

                if (_standartMessagesDictionary != null && _standartMessagesDictionary.ContainsKey(key))
                    return _standartMessagesDictionary[key];

                return null;
            }
            finally
            {
                _dictionarySemaphore.Release();
            }
        }

        /// <summary>
        /// On a null or error response the dictionary is left as it was. ToDictionary throws if the
        /// response holds a duplicate key.
        /// </summary>
        public async Task LoadStandartMessagesAsync()
        {
            var response = await _messengerRequestManager.StandartMessagesDictionaryAsync(CurrentLanguageCode);
            if (response == null || response.ErrorCode != 0)
            {
                _messengerAnalytics.SendAnalyticsEvent(EventId.MessengerSystemStandardMessagesError, Behavior.Error);
                return;
            }
            _standartMessagesDictionary = response.StandartMessages.ToDictionary(pair => pair.Key, pair => pair.Value);
        }

        /// <summary>
        /// Without a stored session id it returns false and makes no network call; otherwise it is
        /// true only when the auth call returns error code 0.
        /// </summary>
        public async Task<bool> CheckChat()
        {
            if (string.IsNullOrEmpty(_userSettings.CurrentChatSessionId))
                return false;

            var response = await _messengerRequestManager.AuthAsync(_userSettings.CurrentChatSessionId);
            var authResponse = response;
            if (authResponse == null || authResponse.ErrorCode != 0)
                return false;
            return true;
        }

        /// <summary>
        /// A valid existing session resends pending messages and then starts reading. With no valid
        /// session and register set, success depends on RegisterProcess, whose RegisterChat starts
        /// reading itself; with register unset, an error is logged but true is still returned.
        /// </summary>
        public async Task<bool> InitChat(bool register)
        {
            if (!await CheckChat())
            {
                if (register)
                {
                    if (await RegisterProcess())
                    {
                        _messengerAnalytics.SendAnalyticsEvent(EventId.MessengerConversation, Behavior.Success);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    _messengerAnalytics.SendAnalyticsEvent(EventId.MessengerConversation, Behavior.Error);
                    return true;
                }
            }

            // Resend runs before reading starts.
            await ResendMessages();

            await ReadStart();
            return true;
        }

        /// <summary>
        /// Picks client messages that are processed locally but still Normal on the server, which
        /// is the state left by a failed send or a failed registration. It queues them and awaits
        /// the send loop directly rather than through Task.Run.
        /// </summary>
        private async Task ResendMessages()
        {
            var messages = await GetMessages();
            var failedMessages = messages.Where(m => m.OwnerType == MessageOwnerType.Client &&
                                                     m.ClientState == MessageState.Processed &&
                                                     m.ServerState == MessageState.Normal);
            if (failedMessages.IsEmpty()) return;
            foreach (var message in failedMessages)
            {
                _sendingMessageQueue.Enqueue(message);
            }
            await RunSendLoop();
        }

        /// <summary>
        /// While the flag is set, repeated calls do nothing. An existing timer is reset instead of
        /// a second one being added; the period is 5 minutes, 300000 ms. The read loop is started
        /// without being awaited.
        /// </summary>
        public async Task ReadStart()
        {
            if (!_toRead)
            {
                _toRead = true;
                if (_timerId != default(Guid))
                {
                    _sessionTimer.ResetTimer(_timerId);
                }
                else
                {
                    _timerId = _sessionTimer.AddPeriodicTimer((int)TimeSpan.FromMinutes(5).TotalMilliseconds,
                        RenewTimerTick);
                }
                Task.Factory.StartNew(async () => await ReadLoop(), TaskCreationOptions.LongRunning);
            }
        }

        /// <summary>
        /// The read loop ends only after its current ReadAsync returns. The timer id is reset so
        /// the next ReadStart registers a new timer.
        /// </summary>
        public async Task ReadStop()
        {
            _toRead = false;
            _sessionTimer.RemoveTimer(_timerId);
            _timerId = default(Guid);
        }

        /// <summary>
        /// Empty text returns null rather than a SendResult. The message is stored before any
        /// network call, so it exists locally even when registration or sending fails.
        /// </summary>
        public async Task<SendResult> SendMessage(string messageText)
        {
            if (string.IsNullOrEmpty(messageText)) return null;
            var chatEvent = await _dataSource.AddClientMessage(messageText);
            if (string.IsNullOrEmpty(_userSettings.CurrentChatSessionId))
            {
                if (!await RegisterProcess())
                {
                    // ClientState Processed with ServerState untouched lets ResendMessages find
                    // this message after a later InitChat.
                    chatEvent.ClientState = MessageState.Processed;
                    await _dataSource.UpdateMessage(chatEvent);
                    return new SendResult(chatEvent, ChatErrorType.RegistrationFailed);
                }
            }
            var response = await _messengerRequestManager.SendAsync(_userSettings.CurrentChatSessionId, messageText);

            // Set on both outcomes; only a successful send also marks the server state, which
            // keeps failed messages matching the ResendMessages filter.
            chatEvent.ClientState = MessageState.Processed;
            var result = ChatErrorType.Success;
            if (response == null || response.ErrorCode != 0)
            {
                // The failed message joins the retry queue, and the caller still gets its
                // SendResult at once, flagged SendingTimeout.
                _sendingMessageQueue.Enqueue(chatEvent);
                result = ChatErrorType.SendingTimeout;
                StartSendLoop();
            }
            else
            {
                chatEvent.ServerState = MessageState.Processed;
            }
            _dataSource.UpdateMessage(chatEvent);
            return new SendResult(chatEvent, result);
        }

        /// <summary>
        /// Starts a loop on the thread pool only when work is queued; RunSendLoop keeps it to a
        /// single loop.
        /// </summary>
        private void StartSendLoop()
        {
            if (!_sendingMessageQueue.IsEmpty)
            {
                Task.Run(RunSendLoop);
            }
        }

        /// <summary>
        /// CompareExchange sets the flag only if it was 0, so a second caller returns at once and
        /// leaves its items to the running loop.
        /// </summary>
        private async Task RunSendLoop()
        {
            if (Interlocked.CompareExchange(ref _sendLoopRunning, 1, 0) != 0) return;
            try
            {
                await SendLoop();
            }
            finally
            {
                Interlocked.Exchange(ref _sendLoopRunning, 0);
            }
            // Items queued between SendLoop's last emptiness check and the flag reset would
            // otherwise wait, so the queue is checked again after the reset.
            if (!_sendingMessageQueue.IsEmpty) StartSendLoop();
        }

        /// <summary>
        /// Splits the text into chunks of at most maxMessageSize chars and sends them one after
        /// another, keeping results in order. Example: 2500 chars with a maximum of 1000 gives
        /// ceil(2.5) = 3 parts of 1000, 1000 and 500. Empty text gives an empty list.
        /// </summary>
        public async Task<IEnumerable<SendResult>> SendLargeMessage(string messageText, int maxMessageSize)
        {
            var result = new List<SendResult>();
            var numberOfParts = (int)Math.Ceiling((double)messageText.Length / maxMessageSize);
            for (var i = 0; i < numberOfParts; i++)
            {
                var length = messageText.Length - i * maxMessageSize >= maxMessageSize
                    ? maxMessageSize
                    : messageText.Length - i * maxMessageSize;
                if (length == 0) length = maxMessageSize;
                var part = new string(messageText.Skip(i * maxMessageSize).Take(length).ToArray());
                var sendResult = await SendMessage(part);
                result.Add(sendResult);
            }
            return result;
        }

        /// <summary>
        /// The image manager gets the URL built for the operator together with the operator id.
        /// </summary>
        public async Task<string> GetOperatorAvatarAsync(string operatorId)
        {
            await _awatarDownloadSemaphore.WaitAsync();
            try
            {
                var url = _messengerRequestManager.GetAvatarUrl(operatorId);
                return await _imageManager.Get(url, operatorId);
            }
            finally
            {
                _awatarDownloadSemaphore.Release();
            }
        }

        /// <summary>
        /// Closes the current server session; the stored session id is kept.
        /// </summary>
        public async Task<bool> Close()
        {
            return await _messengerRequestManager.Close(_userSettings.CurrentChatSessionId);
        }

        /// <summary>
        /// Returns null on a null or error response.
        /// </summary>
        public async Task<MessengerRatingResponse> GetRatingAsync()
        {
            var response = await _messengerRequestManager.GetRatingAsync();
            if (response == null || response.ErrorCode != 0)
                return null;
            return response;
        }

        /// <summary>
        /// Sends refused and point for the current session; false on a null or error response.
        /// </summary>
        public async Task<bool> SetRatingAsync(bool refused, MessengerRatingPoint point)
        {
            var response = await _messengerRequestManager.SetRatingAsync(_userSettings.CurrentChatSessionId, refused, point);
            if (response == null || response.ErrorCode != 0)
                return false;
            return true;
        }

        public async Task<IEnumerable<ChatEvent>> GetMessages()
        {
            var events = await _dataSource.GetAllMessages();
            return events;
        }

        /// <summary>
        /// Expired or failed sessions stop reading for good, until ReadStart is called again. Other
        /// errors wait ReadDelay and poll again.
        /// </summary>
        private async Task ReadLoop()
        {
            ReadResponse response = null;
            while (_toRead)
            {
                response = null;
                response = await _messengerRequestManager.ReadAsync(_userSettings.CurrentChatSessionId);

                if (response == null ||
                    response.ErrorCode != 0)
                {
                    if (response?.ErrorType == ChatErrorType.SessionExpired ||
                        response?.ErrorType == ChatErrorType.SessionFailed)
                    {
                        _toRead = false;
                        break;
                    }
                    await Task.Delay(ReadDelay);
                }
                else if (_toRead && !response.Events.IsEmpty())
                {
                    // A rating notification publishes the rating request and clears the flag, but
                    // the current batch is still saved before the loop ends.
                    var rating = response.Events.FirstOrDefault(e => e.Type == MessengerMessageType.RatingNotification);
                    if (rating != null)
                    {
                        await PublishRating(rating);
                        _toRead = false;
                    }
                    var events = response.Events.ToList();
                    if (!events.IsEmpty())
                    {
                        await UpdateMesseges(events);
                    }
                    response = null;
                }
            }
        }

        /// <summary>
        /// Keeps non-system events and the system events that pass validation. Each one is marked
        /// as read by the server before it is routed.
        /// </summary>
        private async Task UpdateMesseges(List<ChatEvent> eventsList)
        {
            var events = eventsList.Where(EventValidationPredicate);

            foreach (var item in events)
            {
                item.ServerState = MessageState.Read;
                await Update(item);
            }
        }

        /// <summary>
        /// Client events update their stored row. All other events are inserted and then published.
        /// </summary>
        private async Task Update(ChatEvent item)
        {
            if (item.OwnerType == MessageOwnerType.Client)
            {
                await UpdateClientMessage(item);
            }
            else
            {
                await UpdateOtherMessage(item);
                PublishEvent(item);
            }
        }

        private Task UpdateOtherMessage(ChatEvent item)
        {
            return _dataSource.InsertMessage(item);
        }

        private async Task UpdateClientMessage(ChatEvent validEvent)
        {
            validEvent.ClientState = MessageState.Read;
            await _dataSource.UpdateMessage(validEvent);
        }

        /// <summary>
        /// The head is peeked and dequeued only after a successful send, so a failed message stays
        /// first and order is kept. A success moves on to the next message without waiting. An
        /// error or a null response waits SendDelay and retries the same message; a null response
        /// is not reported to analytics.
        /// </summary>
        private async Task SendLoop()
        {
            MessengerEmptyResponse sendResult = null;
            var delay = false;
            while (_sendingMessageQueue.Any())
            {
                delay = false;
                ChatEvent messageEvent;
                if (!_sendingMessageQueue.TryPeek(out messageEvent)) continue;
                sendResult = await _messengerRequestManager.SendAsync(_userSettings.CurrentChatSessionId, messageEvent.Message);
                if (sendResult != null)
                {
                    if (sendResult.ErrorCode == 0)
                    {
                        delay = true;
                        if (_sendingMessageQueue.TryDequeue(out messageEvent))
                        {
                            messageEvent.ServerState = MessageState.Processed;
                            await UpdateClientMessage(messageEvent);
                        }
                    }
                    else
                    {
                        _messengerAnalytics.SendAnalyticsEvent(EventId.MessengerSend, Behavior.Error);
                        await SendingErrorAction(sendResult);
                    }
                }
                if (!delay)
                    await Task.Delay(SendDelay);
                sendResult = null;
            }
        }

        /// <summary>
        /// Only SessionExpired triggers re-registration, which may show the retry dialog. Other
        /// error types fall through to SendLoop's delay and retry.
        /// </summary>
        private async Task SendingErrorAction(MessengerEmptyResponse sendResult)
        {
            if (sendResult.ErrorType == ChatErrorType.SessionExpired)
            {
                var result = await RegisterProcess();
                if (!result)
                {
                    _messengerAnalytics.SendAnalyticsEvent(EventId.MessengerConversation, Behavior.Error);
                    // Stored messages stay unacknowledged and are queued again by ResendMessages.
                    _sendingMessageQueue = new ConcurrentQueue<ChatEvent>();
                }
            }
        }

        /// <summary>
        /// Предикат отбора событий: несистемные события и системные сообщения, прошедшие валидацию
        /// </summary>
        /// <param name="chatEvent">Обрабатываемое событие чата</param>
        private bool EventValidationPredicate(ChatEvent chatEvent)
        {
            // Because the type here is already System, the operator branch of
            // MessageKeyForValidation cannot match. A system event passes only when it is
            // client-owned and its Message equals a key of SystemMessagesValid; every other system
            // event is dropped.
            if (chatEvent.Type != MessengerMessageType.System || MessageValidation(chatEvent))
                return true;
            return false;
        }

        /// <summary>
        /// Валидация системных сообщений
        /// </summary>
        private bool MessageValidation(ChatEvent chatEvent)
        {
            var result = false;
            var messageKey = MessageKeyForValidation(chatEvent);
            // Only the key's presence is checked here; the text stored for it is ignored.
            if (!string.IsNullOrEmpty(messageKey) && SystemMessagesValid.ContainsKey(messageKey))
                result = true;
            return result;
        }

        /// <summary>
        /// Ключ для валидации (пустая строка, если не требуется валидация)
        /// </summary>
        private string MessageKeyForValidation(ChatEvent chatEvent)
        {
            // Operator text events are keyed by Info, client events by their message text.
            if (chatEvent.OwnerType == MessageOwnerType.Operator && chatEvent.Type == MessengerMessageType.Text)
                return chatEvent.Info;
            if (chatEvent.OwnerType == MessageOwnerType.Client)
                return chatEvent.Message;
            return string.Empty;
        }

        /// <summary>
        /// The verbatim patterns match a literal backslash followed by r, n or t, so escaped text
        /// such as the two chars backslash and n becomes a real line break. The \r\n alternative is
        /// listed first so that pair yields one newline.
        /// </summary>
        private async void PublishEvent(ChatEvent eventMessage)
        {
            eventMessage.Message = System.Text.RegularExpressions.Regex.Replace(eventMessage.Message,
                @"\\r\\n|\\r|\\n", Environment.NewLine);
            eventMessage.Message = System.Text.RegularExpressions.Regex.Replace(eventMessage.Message,
                @"\\t", "\t");
            // With any NewEventsMessage handler the event goes to subscribers. Otherwise only
            // system-owned events become pushes, using the standard-message text for the key and
            // falling back to the raw message.
            if (_eventAggregator.HandlerExistsFor(typeof(NewEventsMessage)))
            {
                _eventAggregator.PublishOnBackgroundThread(new NewEventsMessage(eventMessage));
            }
            else
            {
                if (eventMessage.OwnerType == MessageOwnerType.System)
                {
                    var pushMessage = await GetStandartMessageAsync(eventMessage.Message);
                    if (string.IsNullOrEmpty(pushMessage))
                        pushMessage = eventMessage.Message;
                    _pushService.ProcessMessengerPush(pushMessage);
                }
            }
        }

        /// <summary>
        /// Only a notification whose Info equals ClientQualityRate publishes; ReadLoop stops
        /// reading either way.
        /// </summary>
        private async Task PublishRating(ChatEvent closeEvent)
        {
            if (closeEvent.Info == ClientQualityRate)
            {
                await _eventAggregator.PublishOnUIThreadAsync(new MessengerRatingReadyMessage());
            }
        }

        #region Registration

        private enum InitChatStatus
        {
            UfsAuthFail,
            InitFieldFail,
            RegisterChatFail,
            Done
        };

        /// <summary>
        /// Only the first attempt fetches a UFS session; dialog retries call RegisterChat alone.
        /// Choosing OK retries with no limit; any other result logs analytics, publishes
        /// RegistrationErrorMessage and returns false.
        /// </summary>
        private async Task<bool> RegisterProcess()
        {
            InitChatStatus registerResult;
            registerResult = await RegisterChatWithAuth();
            while (registerResult != InitChatStatus.Done)
            {
                var selectedButton = await _messageDialogService.ShowDialog(_errorMessage,
                                        LocalizeStrings.Get("еще раз"),
                                        LocalizeStrings.Get("закрыть"));
                if (selectedButton == DialogResult.OK)
                    registerResult = await RegisterChat();
                else
                {
                    _messengerAnalytics.SendAnalyticsEvent(EventId.MessengerConversation, Behavior.Error);
                    _eventAggregator.PublishOnCurrentThread(new RegistrationErrorMessage());
                    return false;
                }
            }
            return true;
        }

        private async Task<InitChatStatus> RegisterChatWithAuth()
        {
            InitChatStatus initResult;
            // The result of this call is not inspected; the returned status comes from
            // RegisterChat alone.
            await Registrator.GetUfsSessionAsync();
            initResult = await RegisterChat();
            return initResult;
        }

        private async Task<InitChatStatus> RegisterChat()
        {
            InitChatStatus initResult;
            var operationResult = await Registrator.InitializeFieldsAsync();
            if (!operationResult)
            {
                // Field initialization failure returns at once, without analytics or any published
                // message.
                return InitChatStatus.InitFieldFail;
            }
            try
            {
                string sessionId = await Registrator.RegisterEndAsync("");
                if (string.IsNullOrEmpty(sessionId))
                {
                    _messengerAnalytics.SendAnalyticsEvent(EventId.MessengerConversation, Behavior.Error);
                    return InitChatStatus.RegisterChatFail;
                }
                // The new session id is stored before reading starts, because ReadLoop polls with
                // the stored id; ReadStart is not awaited.
                _userSettings.CurrentChatSessionId = sessionId;
                ReadStart();
                initResult = InitChatStatus.Done;
            }
            catch (MessengerRegisterException)
            {
                // The error text reaches subscribers as a system event, or becomes a push when
                // nobody is subscribed; the UI is also told that registration failed.
                PublishEvent(_registerErrorMessage);
                _eventAggregator.PublishOnUIThread(new RegisterChatFailedMessage());
                initResult = InitChatStatus.RegisterChatFail;
            }
            return initResult;
        }

        #endregion Registration

        /// <summary>
        /// Acts only for states ordered at or above UserSpecific. Clearing the flag ends the read
        /// loop after its current poll, and the new queue makes a running send loop stop at its
        /// next check.
        /// </summary>
        public void Clean(CleaningState state)
        {
            if (state >= CleaningState.UserSpecific)
            {
                _toRead = false;
                _registrator = null;
                _userSettings.CurrentChatSessionId = string.Empty;
                _standartMessagesDictionary = null;
                _sendingMessageQueue = new ConcurrentQueue<ChatEvent>();
                // The timer is removed by its callback, not by _timerId, so a timer is removed
                // even if the id was already reset.
                _sessionTimer.RemoveTimer(RenewTimerTick);
                _timerId = default(Guid);
                // All stored messages are deleted, so ResendMessages has nothing left to resend.
                _dataSource.DeleteAll();
            }
        }
    }
}
