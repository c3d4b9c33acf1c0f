/*
 * Shows the push service's notifications, filtered by SearchText, and hands clicked items back to
 * the service to navigate. The service owns the messages: activation asks it to prepare them and
 * then filters again, and deactivation marks them read. With no search, Items is the service's own
 * collection, so later changes to it show up directly. While searching, Items is a filtered
 * snapshot, rebuilt on every change of SearchText.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;

namespace Jaltario.ViewModels.Profile
{
    /// <summary>
    /// Список полученных уведомлений. Поиск (состояние Search) отбирает уведомления по тексту;
    /// нажатие на уведомление открывает связанный с ним экран. При уходе с экрана уведомления
    /// отмечаются прочитанными.
    /// </summary>
    public class PushListViewModel : ViewModelBase
    {
        private readonly IPushService _pushService;
        private PushListViewStatus _status;
        private string _searchText;
        private ObservableCollection<IPushViewListItem> _items;

        public PushListViewModel(IPushService pushService)
        {
            _pushService = pushService;
        }

        public PushListViewStatus Status
        {
            get { return _status; }
            set
            {
                if (_status == value)
                    return;
                _status = value;
                NotifyOfPropertyChange(() => Status);
            }
        }

        /// <summary>
        /// Уведомления на экране: все или отобранные поиском
        /// </summary>
        public ObservableCollection<IPushViewListItem> Items
        {
            get { return _items; }
            private set
            {
                if (Equals(_items, value))
                    return;
                _items = value;
                NotifyOfPropertyChange(() => Items);
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                if (string.Equals(_searchText, value))
                    return;
                _searchText = value;
                NotifyOfPropertyChange(() => SearchText);
                // Every change of the text, clearing included, rebuilds Items.
                ApplySearch();
            }
        }

        public int UnreadCount
        {
            get { return _pushService.UnreadCount; }
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // Messages are prepared before ApplySearch reads PushToView. UnreadCount stores no
            // value of its own, so it is announced again afterwards.
            _pushService.PrepareMassages();
            ApplySearch();
            NotifyOfPropertyChange(() => UnreadCount);
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);
            // Leaving the screen marks the messages read, whether or not the screen is closing.
            _pushService.MarkAsReadMessages();
        }

        public void AppBarButtonSearchClick()
        {
            Status = PushListViewStatus.Search;
        }

        public void CloseSearch()
        {
            // Clearing the text first restores the full list through ApplySearch, and only then is
            // search mode left.
            SearchText = string.Empty;
            Status = PushListViewStatus.Normal;
        }

        public void ItemClick(IPushViewListItem item)
        {
            if (item == null)
                return;
            _pushService.ProcessNavigationsFromPush(item);
        }

        private void ApplySearch()
        {
            var all = _pushService.PushToView;
            // A missing collection, or an empty or whitespace-only search, shows the service's
            // collection as is, even when it is null.
            if (all == null || string.IsNullOrWhiteSpace(SearchText))
            {
                Items = all;
                return;
            }

            var query = SearchText.Trim();
            Items = new ObservableCollection<IPushViewListItem>(all.Where(item =>
            {
                // Items that are not IScannableModel, or that give no scannable text, never match.
                // The trimmed query may appear anywhere in the text, ignoring case under the
                // current culture: "  pay " becomes "pay" and matches "Payment".
                var text = (item as IScannableModel)?.GetScannableValue();
                return text != null && text.IndexOf(query, StringComparison.CurrentCultureIgnoreCase) >= 0;
            }));
        }
    }
}
