/*
 * Manages a websocket conversation with a messenger server. Registration asks the ERIB request
 * manager for a token and host, exchanges that token over HTTPS on the current stand for an auth
 * token, and opens a wss connection whose URL carries that auth token. Outgoing requests are
 * wrapped in Message envelopes holding the auth token, an id from a shared counter and a
 * timestamp; failed sends are queued and retried by a periodic session timer a limited number of
 * times. Each non-empty incoming frame that is not itself an acknowledgement is acknowledged, then
 * parsed into a type chosen by its method and raised as a typed event, while 403 errors trigger
 * re-registration. The message id counter is shared by outgoing ids and the highest incoming id
 * seen.
 */
namespace Jaltario.Pages.MessengerNew
{
    using System;
    using System.Collections.Concurrent;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Api;
    using Api.MessengerNew;
    using Jaltario.Common.Utils;
    using Core;
    using Core.Extensions;
    using Core.Interfaces;
    using Core.Services;
    using Jaltario.MessengerNew;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using RequestManagers.Erib;
    using RequestManagers.Ufs;
    using Stands.Ufs;

    /// <summary>Менеджер запросов к API Messenger'a </summary>
    public class MessengerRequestManagerNew : IMessengerRequestManagerNew, IMessengerMessagePublisher, ICleanable
    {
        /// <summary>
        /// Period in milliseconds of the retry timer started by SafeForvardingMessage.
        /// </summary>
        private const int TimerDelay = 3000;

        /// <summary>Сервис работы с UFS</summary>
        private readonly IUfsAuthService _ufsAuthService;

        /// <summary>Фабрика стендов</summary>
        private readonly IUfsStandsFactory _ufsStandsFactory;

        /// <summary>Данные о приложении</summary>
        private readonly IAppInfo _appInfo;

        /// <summary>Обёртка над стандартным вебсокетом</summary>
        private readonly IWebSocketsService _webSocketsService;

        /// <summary>
        /// Hosts the periodic retry timer; the id it returns is kept in _timerId.
        /// </summary>
        private readonly ISessionTimer _sessionTimer;
        /// <summary>
        /// Source of the messenger token and host read in GetMessengerHost.
        /// </summary>
        private readonly IEribRequestManager _eribRequestManager;

        /// <summary>Адрес сервера Messenger'а</summary>
        private string _url;

        /// <summary>Свойство хранит последний id отправленного сообщения</summary>
        private long _messageId;

        /// <summary>
        /// Id of the retry timer; Guid.Empty means no timer yet, so only a failed send made while
        /// it is empty starts one. Clean resets it.
        /// </summary>
        private Guid _timerId;

        /// <summary>
        /// Auth token from the HTTPS auth call, stamped into outgoing envelopes and into the wss
        /// URL; null when auth gave no token, which makes Registration report
        /// AuthTokenNotAvailable.
        /// </summary>
        private string AuthToken { get; set; }

        private IUfsStand CurrentStand => _ufsStandsFactory.GetCurrentStand();

        /// <summary>
        /// Atomic overwrite, used by MessageParse to lift the counter to an incoming id.
        /// </summary>
        private void SetCurrentMessageId(long currentMessageId) => Interlocked.Exchange(ref _messageId, currentMessageId);

        /// <summary>
        /// Each read atomically bumps and returns the counter, so every read consumes an id; e.g.
        /// counter 41 gives 42 and leaves 42.
        /// </summary>
        private long IncrementMessageId => Interlocked.Increment(ref _messageId);

        /// <summary>
        /// Messages whose send failed, waiting for the timer; each keeps its own Retry count across
        /// attempts. Clean replaces the whole queue.
        /// </summary>
        private ConcurrentQueue<Message<object>> _sendedMessageConcurentQueue;

        /// <summary>
        /// A message gets at most six attempts: failures with Retry 1 to 5 are queued, the sixth
        /// failure is logged and dropped.
        /// </summary>
        private const int MaxRetry = 5;

        /// <summary>
        /// Создает экземпляр класса MessengerRequestManagerNew
        /// </summary>
        /// <param name="ufsStandsFactory">Фабрика стендов</param>
        /// <param name="appInfo">Данные о приложении</param>
        /// <param name="eribRequestManager">Менеджер запросов к ЕРИБ</param>
        /// <param name="authService">Сервис работы с UFS</param>
        /// <param name="webSocketsService">Сервис работы с сокетами</param>
        /// <param name="sessionTimer">Таймер сессии</param>
        public MessengerRequestManagerNew(IUfsStandsFactory ufsStandsFactory, IAppInfo appInfo, IEribRequestManager eribRequestManager, IUfsAuthService authService, IWebSocketsService webSocketsService, ISessionTimer sessionTimer)
        {
            _ufsStandsFactory = ufsStandsFactory;
            _appInfo = appInfo;
            _webSocketsService = webSocketsService;
            _sessionTimer = sessionTimer;

            _ufsAuthService = authService;

            _eribRequestManager = eribRequestManager;

            // Subscribed once for the life of the instance: every frame goes to
            // SocketMessageReceived and every abort to a reconnect.
            _webSocketsService.MessageReceived += SocketMessageReceived;
            _webSocketsService.ConnectionAborted += SocketConnectionAborted;
            _sendedMessageConcurentQueue = new ConcurrentQueue<Message<object>>();
        }

        #region Реализация IMessengerRequestManager

        /// <summary>Событие об успешном получении данных профиля</summary>
        public event EventHandler<Profile> ProfileReceived;

        /// <summary>
        /// Отправляет сообщение в мессенджер
        /// </summary>
        public Task<bool> SendMessengerMessage<T>(T data, MessengerApiMethod requestMessengerApiMethod)
        {
            // The token is whatever AuthToken holds at call time, so sends before a successful
            // Registration carry no usable token.
            var request = new Message<T>
            {
                Token = AuthToken,
                MessengerApiMethod = requestMessengerApiMethod,
                Id = IncrementMessageId,
                Timestamp = DateTime.UtcNow.ToTimestampMilliseconds(),
                Data = data
            };

            // The typed envelope is turned into Message<object> so it can sit in the untyped retry
            // queue.
            return SafeForvardingMessage(WebsocketDefaultTypeMessage.GetDefaultTypeMessage(request));
        }

        /// <summary>
        /// Returns true only when the immediate send succeeds; false means the message was queued
        /// for retry or dropped, and the caller hears nothing about later retries.
        /// </summary>
        private async Task<bool> SafeForvardingMessage(Message<object> request)
        {
            var sendResult = await _webSocketsService.SendData(request);

            if (sendResult)
            {
                return sendResult;
            }

            // Retry counts failures of this same instance, so a requeued message carries its
            // history.
            request.Retry++;
            if (request.Retry <= MaxRetry)
            {
                _sendedMessageConcurentQueue.Enqueue(request);

                // Only one periodic timer is started; later failures just join the queue it
                // drains.
                if (_timerId == Guid.Empty)
                {
                    _timerId = _sessionTimer.AddPeriodicTimer(TimerDelay, SendTimerCallback);
                }
            }
            else
            {
                Log.Error(string.Format("Message not send. Reason - max retry: {0}", request));
            }

            return false;
        }

        /// <summary>
        /// Each tick sends every queued message without awaiting the sends; a message that fails
        /// again is put back at the tail by SafeForvardingMessage with a higher Retry.
        /// </summary>
        private void SendTimerCallback(int milliseconds)
        {
            Message<object> request;
            // TryPeek gates the loop and TryDequeue takes the item; if the dequeue loses a race
            // the loop simply peeks again.
            while (_sendedMessageConcurentQueue.TryPeek(out request))
            {
                if (_sendedMessageConcurentQueue.TryDequeue(out request))
                {
                    SafeForvardingMessage(request);
                }
            }
        }

        /// <summary>Событие о создании диалога</summary>
        public event EventHandler<CreateDialogResponse> DialogCreated;
        public event EventHandler<Conversations> ConversationsReceived;
        public event EventHandler<CreateMessage> LocalUserMessageCreated;
        public event EventHandler<HistoryMessage> HistoryMessagesReceived;
        public event EventHandler<MessageStatusUpdated> MessageStatusUpdated;
        public event EventHandler<ClientMessage<string>> ClientMessageSended;
        public event EventHandler<ChatMessage<ChatMessageData>> TextMessageReceived;


        /// <summary>
        /// Wraps the payload in a ClientMessage marked as client-sends text, sends it under
        /// CreateMessage, and returns it on immediate success or null otherwise.
        /// </summary>
        public async Task<ClientMessage<T>> SendUserMessage<T>(T message, int userId, long conversatinoId, long messageId)
        {
            var request = new ClientMessage<T>
            {
                ClientMessageId = messageId,
                ConversationId = conversatinoId,
                Message = message,
                MessageStatus = MessageStatus.MessageStatusClientSends,
                MessageType = MessageFunction.MessageTypeText,
                UserId = userId
            };

            var result = await SendMessengerMessage(request, MessengerApiMethod.CreateMessage);

            // Only string payloads raise UserMessageNotSend, since the event carries
            // ClientMessage<string>; when it fires the message may already be queued for retry.
            if (!result && request.Message is string)
            {
                var message2 = request as ClientMessage<string>;
                UserMessageNotSend?.Invoke(this, message2);
            }

            return result
                ? request
                : null;
        }

        public event EventHandler<ClientMessage<string>> UserMessageNotSend;

        /// <summary>
        /// Acknowledges a frame by echoing its id and data with method On and the original method
        /// in OnMessengerApiMethod. Frames that are themselves acknowledgements get no reply, so
        /// acknowledgements do not bounce back and forth. The reply goes straight to the socket,
        /// not through the retry path.
        /// </summary>
        public async void ConfirmMessage(string reciveMessage)
        {
            var recivedMessage = JToken.Parse(reciveMessage).ToObject<Message<object>>();
            if (recivedMessage.MessengerApiMethod == MessengerApiMethod.On)
            {
                return;
            }

            var confirmMessage = new Message<object>
            {
                Token = AuthToken,
                Id = recivedMessage.Id,
                MessengerApiMethod = MessengerApiMethod.On,
                Data = recivedMessage.Data,
                OnMessengerApiMethod = recivedMessage.MessengerApiMethod,
                Timestamp = DateTime.Now.ToTimestamp()
            };

            await _webSocketsService.SendData(confirmMessage);
        }

        /// <summary>
        /// Posts the UFS session id into a conversation as a chat message, sent straight through
        /// the socket rather than the retry path, with the send result not reported.
        /// </summary>
        public async Task SendUfsSessionIdMessage(int userId, long conversationId, long messageId)
        {
            var ufsSessionIdChatMessage = await CreateUfsSessionData();

            var chatMessage = new ChatMessage<ChatMessageData>
            {
                ConversationId = conversationId,
                UserId = userId,
                ChatMessage = ufsSessionIdChatMessage,
                Id = messageId,
                MessageStatus = MessageStatus.MessageStatusClientSent
            };
            // The envelope id comes from the shared counter and is separate from the chat message
            // Id given by the caller.
            var message = new Message<ChatMessage<ChatMessageData>>
            {
                MessengerApiMethod = MessengerApiMethod.CreateMessage,
                OnMessengerApiMethod = default(MessengerApiMethod),
                Id = IncrementMessageId,
                Timestamp = DateTime.Now.ToLocalTime().ToTimestamp(),
                Token = AuthToken,
                Data = chatMessage
            };

            await _webSocketsService.SendData(message);
        }

        private async Task<ChatMessageData> CreateUfsSessionData()
        {
            // A null session id becomes empty and Success becomes false, so the server still gets
            // a message saying no session was available.
            var ufsSessionId = await _ufsAuthService.GetUfsSessionId() ?? string.Empty;

            return new ChatMessageData
            {
                MessageName = MessageType.MessageTypeUfsSessionId,
                Params = new MessageParams {UfsSessionId = ufsSessionId, Success = !string.IsNullOrEmpty(ufsSessionId)}
            };
        }

        /// <summary>
        /// Регистрация в мессенджере
        /// </summary>
        public async Task<MessengerAuthState> Registration()
        {
            // An open socket short-circuits, so a call while connected fetches no new token.
            if (_webSocketsService.IsConnected)
            {
                return MessengerAuthState.SocketConnected;
            }

            // Also sets AuthToken as a side effect; the token check below depends on this call
            // running first.
            var host = await GetMessengerHost();

            if (string.IsNullOrWhiteSpace(AuthToken))
            {
                return MessengerAuthState.AuthTokenNotAvailable;
            }

            if (string.IsNullOrWhiteSpace(host))
            {
                return MessengerAuthState.MessengerServerAddrNotAvailable;
            }

            _url = $"wss://{host}/api/ws/{AuthToken}";

            // _url is kept so SocketConnectionAborted can reconnect to the same address.
            return await SocketConnect();
        }

        /// <summary>Событие об ошибке обновления токена</summary>
        public event EventHandler UpdateTokenError;

        /// <summary>
        /// Обрабатывает ошибку авторизации
        /// </summary>
        private async Task AuthErrorHandler(Api.MessengerNew.Error chatError)
        {
            if (chatError != null)
            {
                // Only 403 is handled; other errors are ignored. The socket is deactivated first
                // because Registration returns SocketConnected early while connected.
                if ((int) chatError.StatusCode == (int) HttpStatusCode.Forbidden) //403
                {
                    _webSocketsService?.Deactivate();
                    var authState = await Registration();
                    // Relies on enum order: any state below AuthSuccess counts as failure.
                    if (authState < MessengerAuthState.AuthSuccess)
                    {
                        UpdateTokenError?.Invoke(this, null);
                    }
                }
            }
        }

        /// <summary>
        /// Устанавливает соединение с сокетом
        /// </summary>
        /// <returns>Состояние подключения к сокету</returns>
        private async Task<MessengerAuthState> SocketConnect()
            => await _webSocketsService.Activate(new Uri(_url));

        /// <summary>
        /// Last token from ERIB; AuthAsync exchanges it for AuthToken.
        /// </summary>
        private string _messengerToken = String.Empty;

        /// <summary>
        /// Получает адрес сервера мессенджера
        /// </summary>
        /// <returns>Адрес сервера мессенджера</returns>
        private async Task<string> GetMessengerHost()
        {
            var response = await _eribRequestManager.GetMessengerToken();

            // Any non-zero status code means failure: null is returned and AuthToken is left as it
            // was.
            if (response.Status.Code != 0)
            {
                return null;
            }

            _messengerToken = response.Token;
            // With ConfigureAwait(false), the rest of this method, including the AuthToken
            // assignment, may run off the caller's context.
            var connectResult = await AuthAsync(_messengerToken, response.Host).ConfigureAwait(false);

            // A null auth result leaves AuthToken null while the host is still returned, so
            // Registration reports the missing token rather than the missing host.
            AuthToken = connectResult?.Token;

            return response.Host;
        }

        /// <summary>
        /// Отправка запроса на авторизацию в мессенджере
        /// </summary>
        /// <param name="token">Токен</param>
        /// <returns>Результат авторизации</returns>
        private async Task<AuthResponse> AuthAsync(string token, string host)
        {
            // Device auth uses the same host the socket will connect to.
            var url = $"https://{host}/api/device/auth_erib";

            var request = new AuthRequest
            {
                Device = new Device
                {
                    Model = $"{_appInfo.AppVersion} {_appInfo.DeviceNameFull}",
                    Platform = $"{_appInfo.AppVersion}",
                    Uid = _appInfo.DeviceIdString,
                    ApplicationType = "MP_ELVIZO_WP",
                    Version = "1"
                },
                Token = token,
                Business = false
            };

            //посылаем запрос в мессенджер и ожидаем ответ
            var account = await CurrentStand.Post<AuthResponse>(url, request);

            // The caller reads Token with ?., so a null Result ends as a null AuthToken.
            return account.Result;
        }

        #endregion

        /// <summary>Обработчик разрыва соединения с сокетом</summary>
        public async void SocketConnectionAborted(object sender, ConnectionAbortedEventArgs args)
        {
            // Reconnects to the last _url with the existing token; no new registration happens
            // here.
            await SocketConnect();
        }

        /// <summary>
        /// Maps server-initiated methods to payload types; null for any other method makes
        /// MessageParse return null.
        /// </summary>
        private Type GetTypeByMethod(MessengerApiMethod messengerApiMethod)
        {
            switch (messengerApiMethod)
            {
                case MessengerApiMethod.Profile:
                    return typeof (Profile);
                case MessengerApiMethod.Conversations:
                    return typeof (Conversations);
                case MessengerApiMethod.Error:
                    return typeof (Error);
                case MessengerApiMethod.CreateMessageCommand:
                    return typeof (ChatMessage<ChatMessageData>);
                case MessengerApiMethod.MessageStatusUpdated:
                    return typeof (MessageStatusUpdated);
                case MessengerApiMethod.ClientCommand:
                    return typeof (Command);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Maps the original method of an On answer to its payload type; only these three answers
        /// are deserialized.
        /// </summary>
        private Type GetAnswerTypeByOnMethod(MessengerApiMethod messengerApiMethod)
        {
            switch (messengerApiMethod)
            {
                case MessengerApiMethod.CreateMessage:
                    return typeof (CreateMessage);

                case MessengerApiMethod.CreateDialog:
                    return typeof (CreateDialogResponse);

                case MessengerApiMethod.PastMessagesCommand:
                    return typeof (HistoryMessage);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Casts assume the type picked by the two maps and let null through to handlers. Returns
        /// false for unmapped methods; PublishMessage ignores the result.
        /// </summary>
        private bool EventSended(MessengerApiMethod messengerApiMethod, object data)
        {
            var success = true;

            switch (messengerApiMethod)
            {
                case MessengerApiMethod.Conversations:
                    OnConversationsReceived((Conversations) data);
                    break;
                case MessengerApiMethod.Profile:
                    OnProfileReceived((Profile) data);
                    break;
                // Reached only through On answers, since GetTypeByMethod has no entry for
                // CreateDialog.
                case MessengerApiMethod.CreateDialog:
                    OnDialogCreated((CreateDialogResponse) data);
                    break;
                case MessengerApiMethod.CreateMessage:
                    // Any data that is not a CreateMessage, including null, is cast to
                    // ClientMessage<string> and raised as ClientMessageSended.
                    var dynamicType = data as CreateMessage;
                    if (dynamicType != null)
                    {
                        OnLocalUserMessageCreated(dynamicType);
                    }
                    else
                    {
                        OnClientMessageSended((ClientMessage<string>) data);
                    }
                    break;
                case MessengerApiMethod.PastMessagesCommand:
                    OnHistoryMessagesReceived((HistoryMessage) data);
                    break;
                case MessengerApiMethod.MessageStatusUpdated:
                    OnMessageStatusUpdated((MessageStatusUpdated) data);
                    break;
                case MessengerApiMethod.CreateMessageCommand:
                    OnTextMessageReceived((ChatMessage<ChatMessageData>) data);
                    break;
                case MessengerApiMethod.ClientCommand:
                    // OnCommandReceived is async and not awaited, so its response may be sent
                    // after this returns.
                    OnCommandReceived((Command) data);
                    break;
                default:
                    success = false;
                    break;
            }

            return success;
        }

        /// <summary>
        /// Errors go to AuthErrorHandler without awaiting and raise no event; anything else,
        /// including a null parse result, goes to EventSended with the parsed method.
        /// </summary>
        private void PublishMessage(string messageOrigin)
        {
            MessengerApiMethod messageMessengerApiMethod;
            var message = MessageParse(messageOrigin, out messageMessengerApiMethod);

            if (message is Error)
            {
                AuthErrorHandler((Error)message);
                return;
            }

            EventSended(messageMessengerApiMethod, message);
        }


        private object MessageParse(string message, out MessengerApiMethod messengerApiMethod)
        {
            var token = JToken.Parse(message);
            // Both fields are read; data wins when it is non-empty.
            var error = token["error"]?.ToObject<Error>();
            var data = token["data"]?.ToString();
            var type = GetMessageType(token, out messengerApiMethod);
            // A frame with neither data nor error, or with a method absent from the type maps,
            // yields null and leaves the id counter untouched.
            if ((data == null && error == null) || type == null)
            {
                return null;
            }

            // The counter is only raised, never lowered, so the next outgoing id is above any id
            // seen; e.g. counter 10 and incoming 25 make the next outgoing id 26.
            var id = Convert.ToInt64(token["id"].ToString());

            if (id > _messageId)
            {
                SetCurrentMessageId(id);
            }

            // The data token's text is deserialized into the mapped type.
            return !string.IsNullOrEmpty(data)
                ? JsonConvert.DeserializeObject(data, type)
                : error;
        }

        private Type GetMessageType(JToken token, out MessengerApiMethod messageMessengerApiMethod)
        {
            var apiMethodString = token["method"].ToString();

            // The method string is mapped back to the enum through an attribute on its members.
            messageMessengerApiMethod = apiMethodString.GetValueByAtribute<MessengerApiMethod>();

            Type valueType = null;
            // For acknowledgements the useful method is on_method, and the out parameter is
            // overwritten with it, so callers see the original method rather than On.
            if (messageMessengerApiMethod == MessengerApiMethod.On)
            {
                apiMethodString = token["on_method"].ToString();
                messageMessengerApiMethod = apiMethodString.GetValueByAtribute<MessengerApiMethod>();
                valueType = GetAnswerTypeByOnMethod(messageMessengerApiMethod);
            }
            else
            {
                valueType = GetTypeByMethod(messageMessengerApiMethod);
            }

            return valueType;
        }

        /// <summary>
        /// Serializes handling so acknowledging and publishing of one frame start before the next
        /// frame's; the async parts of ConfirmMessage and AuthErrorHandler can still run after the
        /// lock is released.
        /// </summary>
        private readonly object _messageReceivedLocker = new object();

        /// <summary>
        /// Обработчик сообщения полученного через вебсокет
        /// </summary>
        private void SocketMessageReceived(object sender, string message)
        {
            // Empty frames are neither acknowledged nor published.
            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            lock (_messageReceivedLocker)
            {
                // The acknowledgement is started before the frame is published.
                ConfirmMessage(message);

                PublishMessage(message);
            }
        }

        /// <summary>
        /// Обработчик получения профиля
        /// </summary>
        /// <param name="e">Полученный профиль</param>
        private void OnProfileReceived(Profile e)
        {
            // Each On method copies the delegate before invoking it, so an unsubscribe between
            // check and call cannot cause a null call.
            var handler = ProfileReceived;
            handler?.Invoke(this, e);
        }

        private void OnDialogCreated(CreateDialogResponse e)
        {
            var handler = DialogCreated;
            handler?.Invoke(this, e);
        }

        protected virtual void OnConversationsReceived(Conversations e)
        {
            var handler = ConversationsReceived;
            handler?.Invoke(this, e);
        }

        protected virtual void OnLocalUserMessageCreated(CreateMessage e)
        {
            var handler = LocalUserMessageCreated;
            handler?.Invoke(this, e);
        }

        protected virtual void OnHistoryMessagesReceived(HistoryMessage e)
        {
            var handler = HistoryMessagesReceived;
            handler?.Invoke(this, e);
        }

        protected virtual void OnMessageStatusUpdated(MessageStatusUpdated e)
        {
            var handler = MessageStatusUpdated;
            handler?.Invoke(this, e);
        }

        protected virtual void OnClientMessageSended(ClientMessage<string> e)
        {
            var handler = ClientMessageSended;
            handler?.Invoke(this, e);
        }

        protected virtual void OnTextMessageReceived(ChatMessage<ChatMessageData> e)
        {
            var handler = TextMessageReceived;
            handler?.Invoke(this, e);
        }

        /// <summary>
        /// Only the UFS change-sid command is handled: it replies with the current UFS session id,
        /// empty when none, under the same command id and conversation; other commands are ignored.
        /// </summary>
        private async Task OnCommandReceived(Command data)
        {
            switch (data.CommandName)
            {
                case MessengerCommands.CommandUfsChangeSid:
                    var sid = await _ufsAuthService.GetUfsSessionId() ?? string.Empty;
                    var responseCommand = new Command
                    {
                        CommandData = new
                        {
                            sid
                        },
                        CommandId = data.CommandId,
                        CommandName = MessengerCommands.Response,
                        ConversationId = data.ConversationId
                    };
                    // Goes through the retry-capable path; the result is not awaited.
                    SendMessengerMessage(responseCommand, MessengerApiMethod.ClientCommandResponse);

                    break;
            }
        }

        #region ICleanable

        public void Clean(CleaningState state)
        {
            // Only states at or above FactoryReset act; lighter cleaning keeps the connection and
            // queue.
            if (state >= CleaningState.FactoryReset)
            {
                _sessionTimer.RemoveTimer(_timerId);
                // Resetting the id lets the next failed send start a fresh timer, and the new
                // queue drops pending retries.
                _timerId = Guid.Empty;
                _sendedMessageConcurentQueue = new ConcurrentQueue<Message<object>>();
                _webSocketsService?.Deactivate();
            }
        }

        #endregion
    }
}
