using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Api.MessengerNew;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;

namespace Jaltario.MessengerNew
{
    /// <summary>
    /// Чат с банком: подключение, профиль пользователя, диалог и локальная история сообщений.
    /// The chat is the first conversation the server lists for the profile; without one, a dialog
    /// is created by the phone number given to InitConversation. Events of the request manager are
    /// handed on as they are, and a text sent is announced when it has gone out.
    /// </summary>
    public class MessengerManagerNew : IMessengerManagerNew, ICleanable
    {
        // How long a step of InitChat waits for the server's answer.
        private static readonly TimeSpan AnswerTimeout = TimeSpan.FromSeconds(30);

        private readonly IMessengerRequestManagerNew _requestManager;
        private readonly IMessengerMessagesDataSource _messagesDataSource;

        private TaskCompletionSource<Profile> _profileCompletion = new TaskCompletionSource<Profile>();
        private TaskCompletionSource<Conversations> _conversationsCompletion = new TaskCompletionSource<Conversations>();
        private TaskCompletionSource<CreateDialogResponse> _dialogCompletion = new TaskCompletionSource<CreateDialogResponse>();

        private string _phoneNumber;
        private long _clientMessageId;

        public long CurrentConversationId { get; private set; }

        public Profile CurrentProfile { get; private set; }

        public MessengerManagerNew(IMessengerRequestManagerNew requestManager, IMessengerMessagesDataSource messagesDataSource)
        {
            _requestManager = requestManager;
            _messagesDataSource = messagesDataSource;

            _requestManager.ProfileReceived += (sender, profile) => _profileCompletion.TrySetResult(profile);
            _requestManager.ConversationsReceived += (sender, conversations) => _conversationsCompletion.TrySetResult(conversations);
            _requestManager.DialogCreated += (sender, dialog) => _dialogCompletion.TrySetResult(dialog);
            _requestManager.ClientMessageSended += (sender, message) => ClientMessageSended?.Invoke(this, message);
        }

        #region IMessengerMessagePublisher

        public event EventHandler<CreateMessage> LocalUserMessageCreated
        {
            add { _requestManager.LocalUserMessageCreated += value; }
            remove { _requestManager.LocalUserMessageCreated -= value; }
        }

        public event EventHandler<HistoryMessage> HistoryMessagesReceived
        {
            add { _requestManager.HistoryMessagesReceived += value; }
            remove { _requestManager.HistoryMessagesReceived -= value; }
        }

        public event EventHandler<MessageStatusUpdated> MessageStatusUpdated
        {
            add { _requestManager.MessageStatusUpdated += value; }
            remove { _requestManager.MessageStatusUpdated -= value; }
        }

        /// <summary>
        /// A text the customer sent, as it went out (the chat shows it until the server's answer
        /// gives it its id).
        /// </summary>
        public event EventHandler<ClientMessage<string>> ClientMessageSended;

        public event EventHandler<ChatMessage<ChatMessageData>> TextMessageReceived
        {
            add { _requestManager.TextMessageReceived += value; }
            remove { _requestManager.TextMessageReceived -= value; }
        }

        public event EventHandler UpdateTokenError
        {
            add { _requestManager.UpdateTokenError += value; }
            remove { _requestManager.UpdateTokenError -= value; }
        }

        #endregion

        /// <summary>
        /// The phone number of the dialog created when the profile has no conversation yet.
        /// </summary>
        public void InitConversation(string phoneNumber)
        {
            _phoneNumber = phoneNumber;
        }

        /// <summary>
        /// Connects, then loads the profile and the conversation once per session and asks for the
        /// history of the conversation. A state below Authorized means the chat cannot be opened.
        /// </summary>
        public async Task<MessengerAuthState> InitChat()
        {
            var state = await _requestManager.Registration();
            if (state < MessengerAuthState.Authorized)
            {
                return state;
            }

            if (CurrentProfile == null)
            {
                _profileCompletion = new TaskCompletionSource<Profile>();
                await _requestManager.SendMessengerMessage(new object(), MessengerApiMethod.Profile);
                CurrentProfile = await WaitAnswer(_profileCompletion.Task);
                if (CurrentProfile == null)
                {
                    return MessengerAuthState.MessengerAuthFailed;
                }
            }

            if (CurrentConversationId == 0)
            {
                _conversationsCompletion = new TaskCompletionSource<Conversations>();
                await _requestManager.SendMessengerMessage(new object(), MessengerApiMethod.GetConversations);
                var conversations = await WaitAnswer(_conversationsCompletion.Task);
                var conversation = conversations?.ConversationArray?.FirstOrDefault();

                if (conversation != null)
                {
                    CurrentConversationId = conversation.Id;
                }
                else if (!string.IsNullOrEmpty(_phoneNumber))
                {
                    _dialogCompletion = new TaskCompletionSource<CreateDialogResponse>();
                    await _requestManager.SendMessengerMessage(new Dictionary<string, object> { { "phone", _phoneNumber } }, MessengerApiMethod.CreateDialogByPhone);
                    var dialog = await WaitAnswer(_dialogCompletion.Task);
                    CurrentConversationId = dialog != null && dialog.Success ? dialog.Id : 0;
                }

                if (CurrentConversationId == 0)
                {
                    return MessengerAuthState.MessengerAuthFailed;
                }
            }

            await _requestManager.SendMessengerMessage(new Dictionary<string, object> { { "conversation_id", CurrentConversationId } }, MessengerApiMethod.GetHistory);
            return state;
        }

        public Task<IEnumerable<ChatEventNew>> GetLocalMessages()
        {
            return _messagesDataSource.GetAllMessages();
        }

        /// <summary>
        /// A message already stored (same server id) is updated instead.
        /// </summary>
        public async void SaveMessage(ChatEventNew message)
        {
            try
            {
                if (!await _messagesDataSource.InsertMessage(message))
                {
                    await _messagesDataSource.UpdateMessage(message);
                }
            }
            catch (Exception ex)
            {
                Log.Error("MessengerManagerNew.SaveMessage", ex);
            }
        }

        public async void SendMessageToDialog(string message)
        {
            if (CurrentProfile == null || CurrentConversationId == 0)
            {
                return;
            }

            var sent = await _requestManager.SendUserMessage(message, CurrentProfile.Id, CurrentConversationId, NextClientMessageId());
            if (sent != null)
            {
                ClientMessageSended?.Invoke(this, sent);
            }
        }

        /// <summary>
        /// Tells the server the message was read.
        /// </summary>
        public async void UpdateMessageStatus(ChatMessage<ChatMessageData> message)
        {
            if (message == null)
            {
                return;
            }

            await _requestManager.SendMessengerMessage(new Dictionary<string, object>
            {
                { "conversation_id", message.ConversationId },
                { "message_id", message.Id }
            }, MessengerApiMethod.UpdateLastReadMessage);
        }

        public async void SendUfsSessionId()
        {
            if (CurrentProfile == null || CurrentConversationId == 0)
            {
                return;
            }

            await _requestManager.SendUfsSessionIdMessage(CurrentProfile.Id, CurrentConversationId, NextClientMessageId());
        }

        /// <summary>
        /// Only FactoryReset and higher forget the profile, the conversation and the stored messages,
        /// as the request manager then closes the socket.
        /// </summary>
        public void Clean(CleaningState state)
        {
            if (state >= CleaningState.FactoryReset)
            {
                CurrentProfile = null;
                CurrentConversationId = 0;
                _messagesDataSource.DeleteAll();
            }
        }

        private long NextClientMessageId()
        {
            var ticks = DateTime.UtcNow.Ticks;
            var last = Interlocked.Read(ref _clientMessageId);
            var next = ticks > last ? ticks : last + 1;
            Interlocked.Exchange(ref _clientMessageId, next);
            return next;
        }

        private static async Task<T> WaitAnswer<T>(Task<T> answer) where T : class
        {
            var finished = await Task.WhenAny(answer, Task.Delay(AnswerTimeout));
            return finished == answer ? answer.Result : null;
        }
    }
}
