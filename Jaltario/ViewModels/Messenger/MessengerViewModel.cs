/*
 * Manages the chat screen's message list, which is fed from three sources: stored messages on
 * activation, the results of Send, and NewEventsMessage events. Activation subscribes to the
 * aggregator, shows the stored messages and then starts the chat through AddTask. If the chat
 * fails to start, an error dialog is shown and the screen goes back. Deactivation unsubscribes and
 * stops reading. Duplicates are avoided with Contains and IndexOf, so ChatEvent equality decides
 * whether an event is already listed.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.Messenger;

namespace Jaltario.ViewModels.Messenger
{
    /// <summary>
    /// Чат с банком. Сохраненные сообщения показываются сразу, затем чат подключается и читает
    /// новые события; пришедшие события добавляются в ленту (MessagesAdded прокручивает ее), а
    /// запрос оценки открывает окно оценки разговора.
    /// </summary>
    public class MessengerViewModel : PopupLoadingViewModel, IHandle<NewEventsMessage>, IHandle<MessengerRatingReadyMessage>
    {
        /// <summary>
        /// Longer texts are split into several messages of at most this length.
        /// </summary>
        public const int MaxMessageSize = 1000;

        private readonly IMessengerManager _messengerManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly IWindowManager _windowManager;
        private readonly IMessageDialogService _messageDialogService;
        private string _messageText;

        public MessengerViewModel(IMessengerManager messengerManager, IEventAggregator eventAggregator,
            IWindowManager windowManager, IMessageDialogService messageDialogService)
        {
            _messengerManager = messengerManager;
            _eventAggregator = eventAggregator;
            _windowManager = windowManager;
            _messageDialogService = messageDialogService;
            Messages = new ObservableCollection<ChatEvent>();
        }

        public event EventHandler MessagesAdded;

        public ObservableCollection<ChatEvent> Messages { get; private set; }

        public string MessageText
        {
            get { return _messageText; }
            set
            {
                if (string.Equals(_messageText, value, StringComparison.Ordinal))
                    return;
                _messageText = value;
                NotifyOfPropertyChange(() => MessageText);
            }
        }

        protected override async void OnActivate()
        {
            base.OnActivate();
            _eventAggregator.Subscribe(this);

            var stored = await _messengerManager.GetMessages();
            if (stored != null)
            {
                // Skips messages already listed, so a second activation does not add the stored
                // history twice.
                foreach (var message in stored.Where(m => !Messages.Contains(m)))
                {
                    Messages.Add(message);
                }
                OnMessagesAdded();
            }

            // AddTask wraps the chat start. A cancelled start returns silently, without the error
            // dialog.
            var init = await AddTask(_messengerManager.InitChat(true));
            if (init.IsCanceled)
                return;

            // A false result means the chat could not start, so the user is told and the screen
            // closes through SafeGoBack.
            if (!init.Result)
            {
                await _messageDialogService.ShowMessage(LocalizeStrings.Get("Извините, чат временно недоступен, свяжитесь с нами другим доступным способом."), LocalizeStrings.Get("Ошибка"));
                NavigationService.SafeGoBack(this);
            }
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            _eventAggregator.Unsubscribe(this);
            // Reading stops only after unsubscribing, so no new events arrive while the screen is
            // inactive.
            _messengerManager.ReadStop();
        }

        public async void Send()
        {
            var text = MessageText?.Trim();
            if (string.IsNullOrEmpty(text))
                return;

            // The input box is cleared before the sends are awaited, so it empties as soon as the
            // user sends.
            MessageText = string.Empty;

            // Text longer than the limit goes to SendLargeMessage to be split, while text of
            // exactly 1000 characters is sent as one message. For example, 2500 characters go
            // through SendLargeMessage with a limit of 1000.
            var results = text.Length > MaxMessageSize
                ? await _messengerManager.SendLargeMessage(text, MaxMessageSize)
                : new[] { await _messengerManager.SendMessage(text) };

            // Null results and results with no SendingEvent are skipped, and an event already in
            // the list is not added twice.
            foreach (var result in results.Where(r => r?.SendingEvent != null))
            {
                if (!Messages.Contains(result.SendingEvent))
                {
                    Messages.Add(result.SendingEvent);
                }
            }
            // Raised even when no row was added.
            OnMessagesAdded();
        }

        public void Handle(NewEventsMessage message)
        {
            // The handler runs on the UI thread because Messages is bound to the view.
            Execute.OnUIThread(() =>
            {
                var added = false;
                foreach (var chatEvent in message.Events)
                {
                    // A stored client message comes back with its server state; the old row is
                    // replaced so the list shows the delivered state.
                    var index = Messages.IndexOf(chatEvent);
                    if (index >= 0)
                    {
                        // The replacement keeps the row in place; only rows that are truly new are
                        // appended below.
                        Messages[index] = chatEvent;
                        continue;
                    }

                    Messages.Add(chatEvent);
                    added = true;
                }

                // The scroll event fires only when a row was appended, not when rows were only
                // replaced.
                if (added)
                    OnMessagesAdded();
            });
        }

        public async void Handle(MessengerRatingReadyMessage message)
        {
            await _windowManager.ShowViewModelAsync<RatingViewModel>();
        }

        protected virtual void OnMessagesAdded()
        {
            MessagesAdded?.Invoke(this, EventArgs.Empty);
        }
    }
}
