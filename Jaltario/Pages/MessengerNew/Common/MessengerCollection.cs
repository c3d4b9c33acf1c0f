/*
 * Holds the chat messages bound to the view; a message can be added at either end. HasMoreItems
 * starts as true, so the feed assumes there is more history until a caller sets it to false.
 */
using System.Collections.ObjectModel;
using Jaltario.MessengerNew;
using Jaltario.Pages.MessengerNew.ItemViewModels;

namespace Jaltario.Pages.MessengerNew.Common
{
    /// <summary>
    /// Лента сообщений чата, новые сообщения в начале. HasMoreItems говорит, есть ли на сервере
    /// еще страницы истории.
    /// </summary>
    public class MessengerCollection : ObservableCollection<MessageViewModel>
    {
        private readonly IMessengerManagerNew _messengerManager;
        private bool _hasMoreItems = true;

        public MessengerCollection(IMessengerManagerNew messengerManager)
        {
            _messengerManager = messengerManager;
        }

        public bool HasMoreItems
        {
            get { return _hasMoreItems; }
            set
            {
                // Only a real change raises PropertyChanged, so setting the same value again
                // doesn't notify bindings.
                if (_hasMoreItems == value)
                    return;
                _hasMoreItems = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("HasMoreItems"));
            }
        }

        public void Add(MessageViewModel message, MessagePosition position)
        {
            // First inserts at index 0; every other position appends at the end.
            if (position == MessagePosition.First)
            {
                Insert(0, message);
            }
            else
            {
                Add(message);
            }
        }
    }
}
