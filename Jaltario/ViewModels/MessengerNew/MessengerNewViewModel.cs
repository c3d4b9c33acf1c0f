/*
 * Chat screen view model that keeps an observable message list in sync with a messenger manager
 * and sends the user's typed text through it. On activation it subscribes to the manager's events,
 * shows locally stored messages, then starts the chat and falls back to an error dialog and
 * back-navigation if authorization does not succeed. Incoming, sent and history messages are
 * turned into ChatEventNew records, added on the UI thread, deduplicated by positive server id and
 * saved locally. Deactivation removes the same six handlers that activation attached.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Caliburn.Micro;
using Jaltario.Api.MessengerNew;
using Jaltario.Common.Configuration;
using Jaltario.Common.Utils;
using Jaltario.Core.Exceptions;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;
using Jaltario.MessengerNew;
using Jaltario.Pages.MessengerNew.Common;
using Jaltario.Pages.MessengerNew.ItemViewModels;
using Jaltario.Utils;

namespace Jaltario.ViewModels.MessengerNew
{
    [DemoMarker(false)]
    public class MessengerNewViewModel : PopupLoadingViewModel
    {
        /// <summary>
        /// Shared source of chat state, used for conversation id, current profile, sending, saving
        /// and status updates.
        /// </summary>
        private readonly IMessengerManagerNew _messengerManager;
        private readonly IMessageDialogService _messageDialogService;
        /// <summary>
        /// Localized once at construction and reused by both the init failure path and the token
        /// error path.
        /// </summary>
        private readonly string _errorMessage = LocalizeStrings.Get("Извините, чат временно недоступен, свяжитесь с нами другим доступным способом.");
        /// <summary>
        /// Starts collapsed, and nothing in this class changes it.
        /// </summary>
        private Visibility _closeChatVisibility = Visibility.Collapsed;

        public MessengerNewViewModel(
            IMessengerManagerNew messengerManager,
            IMessageDialogService messageDialogService,
            IUserConfigurations userConfigurations)
        {
            _messengerManager = messengerManager;
            _messageDialogService = messageDialogService;
            // Created with the manager so the collection can use it. HistoryMessagesReceived sets
            // the collection's HasMoreItems flag.
            Messages = new MessengerCollection(_messengerManager);
        }

        public MessengerCollection Messages { get; private set; }

        private string _messageText;

        public string MessageText
        {
            get { return _messageText; }
            set
            {
                // Ordinal comparison means a change in case alone still counts as a new value and
                // raises a notification.
                if (string.Equals(_messageText, value, StringComparison.Ordinal))
                {
                    return;
                }

                _messageText = value;
                NotifyOfPropertyChange(() => MessageText);
            }
        }

        /// <summary>
        /// Raised only from AddMessageOnUi, and only for messages that already carry a non-zero
        /// server id.
        /// </summary>
        public event EventHandler MessagesAdded;

        public Visibility CloseChatVisibility
        {
            get { return _closeChatVisibility; }
            set
            {
                if (_closeChatVisibility == value)
                {
                    return;
                }

                _closeChatVisibility = value;
                NotifyOfPropertyChange(() => CloseChatVisibility);
            }
        }

        protected override async void OnActivate()
        {
            base.OnActivate();

            // Handlers are attached before InitChat runs, so events the manager raises during
            // initialization are already handled.
            _messengerManager.LocalUserMessageCreated += MessengerManagerOnLocalUserMessageCreated;
            _messengerManager.HistoryMessagesReceived += MessengerManagerOnHistoryMessagesReceived;
            _messengerManager.MessageStatusUpdated += MessengerManagerOnMessageStatusUpdated;
            _messengerManager.ClientMessageSended += MessengerManagerOnClientMessageSended;
            _messengerManager.TextMessageReceived += MessengerManagerOnTextMessageReceived;
            _messengerManager.UpdateTokenError += OnUpdateTokenError;

            // OnActivate is async void, so an exception from InitChat is not returned to the
            // caller.
            await InitChat();
        }

        /// <summary>
        /// Local history is shown before the network init, so stored messages appear even if init
        /// later fails.
        /// </summary>
        private async Task InitChat()
        {
            var msgs = await _messengerManager.GetLocalMessages();
            // Each stored message goes in at First position. A null result from the store is
            // skipped.
            msgs?.Apply(AddLocalMessage);
            var res = await AddTask(_messengerManager.InitChat());
            // Relies on enum ordering: any auth state that compares below Authorized, or a
            // canceled task, counts as a failure.
            if (res.IsCanceled || res.Result < MessengerAuthState.Authorized)
            {
                Log.Error(string.Format("Open chat error, reason - {0}", res));
                await ShowConnectionErrorMessage();
            }
        }

        private async Task ShowConnectionErrorMessage()
        {
            await _messageDialogService.ShowMessage(_errorMessage, LocalizeStrings.Get("Ошибка"));

            // Leaves the chat page once the user dismisses the dialog, on both the init and token
            // error paths.
            NavigationService.SafeGoBack(this);
        }

        protected virtual void OnMessagesAdded()
        {
            MessagesAdded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Detaches every handler attached in OnActivate, so manager events no longer reach this
        /// instance after deactivation.
        /// </summary>
        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            _messengerManager.LocalUserMessageCreated -= MessengerManagerOnLocalUserMessageCreated;
            _messengerManager.HistoryMessagesReceived -= MessengerManagerOnHistoryMessagesReceived;
            _messengerManager.MessageStatusUpdated -= MessengerManagerOnMessageStatusUpdated;
            _messengerManager.ClientMessageSended -= MessengerManagerOnClientMessageSended;
            _messengerManager.TextMessageReceived -= MessengerManagerOnTextMessageReceived;
            _messengerManager.UpdateTokenError -= OnUpdateTokenError;
        }

        public void Send()
        {
            var mes = MessageText?.Trim();
            // The check is on the raw text, but the trimmed copy is sent. For example, "  hi "
            // sends "hi", while "   " sends nothing and leaves the box unchanged.
            if (string.IsNullOrWhiteSpace(MessageText))
            {
                return;
            }

            _messengerManager.SendMessageToDialog(mes);

            // The box is cleared only after a send has been requested.
            MessageText = string.Empty;
        }

        /// <summary>
        /// Builds a client-owned text message stamped with the current UTC time rather than a
        /// server time.
        /// </summary>
        private void MessengerManagerOnClientMessageSended(object sender, ClientMessage<string> message)
        {
            var clientMessage = new ChatEventNew
            {
                Message = message.Message,
                MessageType = MessengerMessageType.Text,
                ClientMessageId = message.ClientMessageId,
                ServerMessageId = message.Id,
                OwnerType = MessageOwnerType.Client,
                DialogId = message.ConversationId,
                ClientState = message.MessageStatus,
                TimeOrigin = DateTime.UtcNow.ToTimestamp(),
            };

            AddMessageOnUi(clientMessage);
        }

        /// <summary>
        /// Handles the server confirming a message the user created, matched by its client id. A
        /// zero client id cannot be matched, so it is ignored.
        /// </summary>
        private void MessengerManagerOnLocalUserMessageCreated(object sender, CreateMessage message)
        {
            if (message?.Message == null)
            {
                return;
            }

            if (message.Message.ClientMessageId == 0)
            {
                return;
            }

            var clientMessage = Messages.FirstOrDefault(msg => msg.ClientMessageId == message.Message.ClientMessageId);

            if (clientMessage == null)
            {
                return;
            }

            // Updates the shown item in place, then stores a copy marked read on both client and
            // server side.
            clientMessage.ServerMessageId = message.Message.Id;
            clientMessage.ClientState = MessageStatus.Readed;
            var localMessage = new ChatEventNew
            {
                ClientMessageId = clientMessage.ClientMessageId,
                MessageType = MessengerMessageType.Text,
                ClientState = MessageStatus.Readed,
                ServerState = MessageStatus.Readed,
                DialogId = clientMessage.DialogId,
                Message = clientMessage.Message,
                OwnerType = MessageOwnerType.Client,
                ServerMessageId = clientMessage.ServerMessageId,
                TimeOrigin = clientMessage.DateTime.ToTimestamp()
            };
            _messengerManager.SaveMessage(localMessage);
        }

        /// <summary>
        /// HasMoreItems is cleared first, so a null or empty history turns paging off.
        /// </summary>
        private void MessengerManagerOnHistoryMessagesReceived(object sender, HistoryMessage message)
        {
            var noHistory = message == null || message.Messages.IsEmpty();
            Messages.HasMoreItems = false;

            if (noHistory)
            {
                return;
            }

            // Keeps only messages whose type sorts below Unknown, that belong to the current
            // conversation and whose server id is not already shown.
            var unreadedMessages = message.Messages.Where(msg => msg.ChatMessage != null && msg.ChatMessage.MessageName < MessageType.Unknown
                && msg.ConversationId == _messengerManager.CurrentConversationId
                && Messages.All(x => x.ServerMessageId != msg.Id));
            foreach (var msg in unreadedMessages)
            {
                var chatEvent = new ChatEventNew
                {
                    Message = msg.ChatMessage.Params.Text,
                    MessageType = MessengerMessageType.Text,
                    ServerMessageId = msg.Id,
                    OwnerType = msg.UserId == _messengerManager.CurrentProfile.Id
                                                   ? MessageOwnerType.Client
                                                   : MessageOwnerType.Assistant,
                    TimeOrigin = msg.CreatedAt,
                    DialogId = msg.ConversationId,
                    ClientState = MessageStatus.Readed,
                    ServerState = MessageStatus.Readed

                };

                if (Messages.Any(x => x.ServerMessageId == chatEvent.ServerMessageId && chatEvent.ServerMessageId > 0))
                {
                    return;
                }

                // History items go in at Last position, unlike live messages, which default to
                // First.
                Execute.OnUIThread(() => AddMessage(chatEvent, MessagePosition.Last));

                _messengerManager.SaveMessage(chatEvent);
            }

            // Paging stays on only when the server returned a next cursor.
            Messages.HasMoreItems = message.Next != null;
        }

        /// <summary>
        /// The add is posted to the UI thread. Saving and MessagesAdded happen only once the
        /// message has a server id, so a message still at id 0 is shown but not stored.
        /// </summary>
        private void AddMessageOnUi(ChatEventNew chatEvent, MessagePosition position = MessagePosition.First)
        {
            Execute.OnUIThread(() => AddMessage(chatEvent, position));
            if (chatEvent.ServerMessageId == 0)
            {
                return;
            }
            _messengerManager.SaveMessage(chatEvent);
            OnMessagesAdded();
        }

        private void AddMessage(ChatEventNew chatEvent, MessagePosition position = MessagePosition.First)
        {
            // Duplicate check only for positive server ids. Two messages that both have id 0 are
            // both added.
            if (Messages.Any(message => message.ServerMessageId == chatEvent.ServerMessageId && chatEvent.ServerMessageId > 0))
            {
                return;
            }

            Messages.Add(new MessageViewModel(chatEvent, _messengerManager), position);
        }

        private void MessengerManagerOnTextMessageReceived(object sender, ChatMessage<ChatMessageData> message)
        {
            // Messages for other conversations, or with no payload, are dropped before any status
            // update.
            if (message?.ChatMessage == null || message.ConversationId != _messengerManager.CurrentConversationId)
            {
                return;
            }

            var msgType = message.ChatMessage.MessageName;

            // Created and updated messages are shown. Rate opens the rating screen with the
            // payload. UfsSessionId asks the manager to send the session id.
            switch (msgType)
            {
                case MessageType.MessageCreated:
                case MessageType.MessageUpdated:
                    var chatEvent = new ChatEventNew
                    {
                        Message = message.ChatMessage.Params.Text,
                        MessageType = MessengerMessageType.Text,
                        ServerMessageId = message.Id,
                        OwnerType = message.UserId == _messengerManager.CurrentProfile.Id ? MessageOwnerType.Client : MessageOwnerType.Assistant,
                        TimeOrigin = message.CreatedAt,
                        DialogId = message.ConversationId,
                        ServerState = MessageStatus.Readed,
                        ClientState = MessageStatus.Readed,
                    };
                    AddMessageOnUi(chatEvent);
                    break;

                case MessageType.Rate:

                    // Navigation is posted to the UI thread because this handler can be called
                    // from a different thread.
                    Execute.OnUIThread(() => NavigationService.NavigateToViewModel<RatingNewViewModel>(message.ChatMessage));
                    break;

                case MessageType.UfsSessionId:
                    _messengerManager.SendUfsSessionId();
                    break;

                default:
                    // Any unhandled message type is ignored, so UpdateMessageStatus below is
                    // not called for it.
                    return;
            }

            // Runs only for the three handled message types, after each has been processed.
            _messengerManager.UpdateMessageStatus(message);
        }

        /// <summary>
        /// Finds the shown message by server id and marks it read. If nothing matches, nothing
        /// changes.
        /// </summary>
        private void MessengerManagerOnMessageStatusUpdated(object sender, MessageStatusUpdated message)
        {
            var clientMessage = Messages.FirstOrDefault(msg => msg.ServerMessageId == message.MessageId);

            if (clientMessage == null)
            {
                return;
            }

            clientMessage.ServerMessageId = message.MessageId;
            clientMessage.ClientState = MessageStatus.Readed;
        }

        /// <summary>
        /// The dialog and navigation need the UI thread, so the whole error path is posted there.
        /// </summary>
        private void OnUpdateTokenError(object sender, EventArgs eventArgs)
        {
            Execute.OnUIThread(async () =>
            {
                await ShowConnectionErrorMessage();
            });
        }

        /// <summary>
        /// Used only for stored messages, which skip the duplicate check and the save that
        /// AddMessage and AddMessageOnUi apply.
        /// </summary>
        private void AddLocalMessage(ChatEventNew msg)
        {
            Messages.Add(new MessageViewModel(msg, _messengerManager), MessagePosition.First);
        }
    }
}
