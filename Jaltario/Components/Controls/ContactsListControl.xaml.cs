/*
 * Shows contacts as a grouped list with an alphabet jump dialog, a search filter and three visual
 * states: no access, empty and normal. Setting ItemsSource groups the contacts by FirstNameKey and
 * sorts the groups with GroupComparer. It then enables only the jump entries that have contacts
 * and gives the list a grouped CollectionViewSource. Filter changes become the list's search text,
 * and the list's update event sets VisibleItemsCount and is raised again. Favorite toggles from
 * the context menu run the same regrouping on the current ItemsSource before raising their events,
 * and ScrollTo reads the _groups that this regrouping stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using System.Text.RegularExpressions;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Jaltario.Contacts;

namespace Jaltario.Components.Controls
{
    public sealed partial class ContactsListControl
    {
        /// <summary>
        /// Defaults to true, and each change recomputes the visual state, where lack of access
        /// takes priority over an empty list.
        /// </summary>
        public static readonly DependencyProperty AccessSettingProperty =
            DependencyProperty.Register(
                "AccessSetting",
                typeof(bool),
                typeof(ContactsListControl),
                new PropertyMetadata(true, OnAccessSettingChanged)
            );

        /// <summary>
        /// ItemClick reads this to decide whether a click also flips the contact's IsChecked.
        /// </summary>
        public static readonly DependencyProperty SelectionModeProperty =
            DependencyProperty.Register(
                "SelectionMode",
                typeof(ListViewSelectionMode),
                typeof(ContactsListControl),
                new PropertyMetadata(ListViewSelectionMode.Single)
            );

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register(
                "ItemTemplate",
                typeof(DataTemplate),
                typeof(ContactsListControl),
                new PropertyMetadata(null, OnItemTemplateChanged)
            );

        /// <summary>
        /// Declared as object, but the change callback casts the value to
        /// IEnumerable&lt;ContactItem&gt;, so it must be that type or null.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
                "ItemsSource",
                typeof(object),
                typeof(ContactsListControl),
                new PropertyMetadata(null, OnItemsSourceChanged)
            );

        public static readonly DependencyProperty FilterProperty =
            DependencyProperty.Register(
                "Filter",
                typeof(string),
                typeof(ContactsListControl),
                new PropertyMetadata(null, OnFilterChanged)
            );

        /// <summary>
        /// Written only from the list view's items-updated event through the private setter.
        /// </summary>
        public static readonly DependencyProperty VisibleItemsCountProperty =
            DependencyProperty.Register(
                "VisibleItemsCount",
                typeof(int),
                typeof(ContactsListControl),
                new PropertyMetadata(0)
            );

        /// <summary>
        /// Each character becomes one jump entry, in this order: star, Cyrillic letters, '#', then
        /// Latin letters; an entry matches a group when the group key, as a string, equals the
        /// entry's header.
        /// </summary>
        private const string GroupChars = "★абвгдеёжзийклмнопрстуфхцчшщъыьэюя#abcdefghijklmnopqrstuvwxyz";
        /// <summary>
        /// Both patterns match the characters to strip: anything that is not a digit, or anything
        /// that is not a lowercase Latin or Cyrillic letter in the a-z and а-я ranges.
        /// </summary>
        private readonly Regex _digitsRegex;
        private readonly Regex _lettersRegex;
        /// <summary>
        /// Built once in the constructor; later regroupings reuse these entries and only switch
        /// their IsDisable flag.
        /// </summary>
        private List<ContactsGroupItem> AllGroups;
        private bool _contactsIsEmpty;
        /// <summary>
        /// A deferred LINQ query over the current source, so every enumeration (the
        /// CollectionViewSource, ScrollTo, Last) runs the grouping and sort again.
        /// </summary>
        private IEnumerable<IGrouping<char, ContactItem>> _groups;
        /// <summary>
        /// Keeps a second header click from opening the dialog while it is already showing;
        /// GroupSelectorClosed clears it.
        /// </summary>
        private bool _groupSelectorOpen;
        public event EventHandler<ContactSelectedEventArgs> ContactSelected;
        public event EventHandler<ContactSelectedEventArgs> ContactAddToFavorite;
        public event EventHandler<ContactSelectedEventArgs> ContactDeleteFromFavorite;
        public ContactsListControl()
        {
            InitializeComponent();
            _digitsRegex = new Regex("[^0-9]");
            _lettersRegex = new Regex("[^a-zа-я]");
            InitGroups();
        }

        private void InitGroups()
        {
            AllGroups = new List<ContactsGroupItem>();
          
            foreach (var c in GroupChars)
            {
                AllGroups.Add(new ContactsGroupItem(c.ToString()));
            }

            GroupSelector.Content = AllGroups;
        }

        /// <summary>
        /// The checks run in priority order: no access first, then an empty list, otherwise normal.
        /// </summary>
        private void UpdateVisualState()
        {
            if (!AccessSetting)
            {
                VisualStateManager.GoToState(this, "NoAccess", true);
            }
            else if (_contactsIsEmpty)
            {
                VisualStateManager.GoToState(this, "EmptyContacts", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "Normal", true);
            }
        }

        public bool AccessSetting
        {
            get { return (bool)GetValue(AccessSettingProperty); }
            set { SetValue(AccessSettingProperty, value); }
        }

        private static void OnAccessSettingChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((ContactsListControl)d).UpdateVisualState();
        }

        public ListViewSelectionMode SelectionMode
        {
            get { return (ListViewSelectionMode)GetValue(SelectionModeProperty); }
            set { SetValue(SelectionModeProperty, value); }
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        private static void OnItemTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((ContactsListControl)d).OnItemTemplateChanged((DataTemplate)eventArgs.NewValue);
        }

        private void OnItemTemplateChanged(DataTemplate newValue)
        {
            ContactsListView.ItemTemplate = newValue;
        }

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((ContactsListControl)d).OnItemsSourceChanged((IEnumerable<ContactItem>)eventArgs.NewValue);
        }

        private void OnItemsSourceChanged(IEnumerable<ContactItem> newValue)
        {
            // A null source gives a null bool?, which GetValueOrDefault turns into false, so null
            // and an empty sequence both count as empty.
            _contactsIsEmpty = !(newValue?.Any()).GetValueOrDefault();
            UpdateVisualState();

            if (newValue == null)
            {
                ContactsListView.ItemsSource = null;
                return;
            }

            _groups = newValue.GroupBy(c => c.FirstNameKey);
            _groups = _groups.OrderBy(x => x.Key, new GroupComparer());

            // Every entry is disabled first so that letters left over from an earlier source stay
            // disabled, and then each key in the new grouping enables its own entry.
            foreach (var contactsGroupItem in AllGroups)
            {
                contactsGroupItem.IsDisable = true;
            }

            foreach (var item in _groups)
            {
                AllGroups.FirstOrDefault(x => x.GropHeader == item.Key.ToString()).IsDisable = false;
            }

            // IsSourceGrouped makes each IGrouping its own section, with its key as the section
            // header.
            ContactsListView.ItemsSource = new CollectionViewSource
            {
                IsSourceGrouped = true,
                Source = _groups
            };
        }

        public string Filter
        {
            get { return (string)GetValue(FilterProperty); }
            set { SetValue(FilterProperty, value); }
        }

        private static void OnFilterChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((ContactsListControl)d).OnFilterChanged((string)eventArgs.NewValue);
        }

        private void OnFilterChanged(string newValue)
        {
            // The text is lowercased first so it matches the lowercase-only letter pattern. For
            // example, "+7 (912)" leaves digits "7912" and no letters, so the search uses "7912".
            // "Ann 5" keeps the letters "ann", so the search uses the whole "ann 5".
            newValue = newValue ?? string.Empty;
            newValue = newValue.ToLower();
            var digits = _digitsRegex.Replace(newValue, "");
            var letters = _lettersRegex.Replace(newValue, "");
            if (!string.IsNullOrEmpty(digits) && string.IsNullOrEmpty(letters))
            {
                ContactsListView.SearchText = digits;
            }
            else
            {
                ContactsListView.SearchText = newValue;
            }

        }

        public void ItemClick(object sender, ItemClickEventArgs e)
        {
            // Clicks on anything other than a ContactItem are ignored.
            var contact = e.ClickedItem as ContactItem;
            if (contact == null)
            {
                return;
            }

            // In multiple selection the click toggles the check mark, and ContactSelected is still
            // raised for each click.
            if (SelectionMode == ListViewSelectionMode.Multiple)
            {
                contact.IsChecked = !contact.IsChecked;
            }

            ContactSelected?.Invoke(this, new ContactSelectedEventArgs(contact));
        }

        /// <summary>
        /// The flag is set before the await and reset only by the Closed handler, so it stays true
        /// for the whole time the dialog is open.
        /// </summary>
        public async void GroupHeaderClick(object sender, RoutedEventArgs e)
        {
            if (_groupSelectorOpen)
            {
                return;
            }

            _groupSelectorOpen = true;
            await GroupSelector.ShowAsync();
        }

        public void GroupItemClick(object sender, ItemClickEventArgs e)
        {
            // Hiding the dialog raises Closed, which clears _groupSelectorOpen before the scroll.
            GroupSelector.Hide();
            var clickedItem = e.ClickedItem as ContactsGroupItem;
            ScrollTo(clickedItem);
        }

        private void GroupSelectorClosed(ContentDialog sender, ContentDialogClosedEventArgs args)
        {
            _groupSelectorOpen = false;
        }

        /// <summary>
        /// Disabled entries, entries without a matching group and groups with no first contact are
        /// ignored.
        /// </summary>
        public void ScrollTo(ContactsGroupItem item)
        {
            if (ContactsListView == null || item == null || item.IsDisable)
                return;
            var list = _groups.FirstOrDefault(x => x.Key.ToString() == item.GropHeader);
            var first = list?.FirstOrDefault();
            if (first == null)
                return;
            // Scrolling first to the very last contact and then back up to the target means the
            // minimal scroll leaves the target group at the top edge. UpdateLayout after each step
            // lets the first scroll take effect before the second one.
            var last = _groups.Last().LastOrDefault();
            if (last != null)
            {
                ContactsListView.ScrollIntoView(last);
                UpdateLayout();
            }
            ContactsListView.ScrollIntoView(first);
            UpdateLayout();
        }

        public int VisibleItemsCount
        {
            get { return (int)GetValue(VisibleItemsCountProperty); }
            private set { SetValue(VisibleItemsCountProperty, value); }
        }

        public event EventHandler<ListViewItemsSourceUpdatedEventArgs> ItemsSourceUpdated;
        private void OnItemsSourceUpdated(object sender, ListViewItemsSourceUpdatedEventArgs args)
        {
            ItemsSourceUpdated?.Invoke(sender, args);
        }

        private void LiveSearchListViewItemsSourceUpdated(object sender, ListViewItemsSourceUpdatedEventArgs e)
        {
            // Null event args give a count of 0.
            VisibleItemsCount = e?.ItemsCount ?? 0;
            OnItemsSourceUpdated(sender, e);
        }

        private void MenuFlyoutItemClick(object sender, RoutedEventArgs e)
        {
            // The menu item's DataContext is the contact of the row whose context menu was opened.
            var it = sender as FrameworkElement;
            var contact = it?.DataContext as ContactItem;
            if (contact == null)
                return;
            if (contact.IsFavorite)
            {
                DeleteFromFavorite(contact);
                return;
            }
            AddToFavorite(contact);
        }

        private void AddToFavorite(ContactItem contact)
        {
            contact.IsFavorite = true;
            // Regrouping the unchanged source reads the contacts again after the flag changes,
            // which rebuilds groups, jump entries and the list before listeners hear of it.
            this.OnItemsSourceChanged((IEnumerable<ContactItem>)ItemsSource);
            ContactAddToFavorite?.Invoke(this, new ContactSelectedEventArgs(contact));
        }

        private void DeleteFromFavorite(ContactItem contact)
        {
            contact.IsFavorite = false;
            this.OnItemsSourceChanged((IEnumerable<ContactItem>)ItemsSource);
            ContactDeleteFromFavorite?.Invoke(this, new ContactSelectedEventArgs(contact));
        }
    }
}
