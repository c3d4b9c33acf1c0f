/*
 * Drives the first step of creating a crowdgifting request. The user picks recipients from the
 * loaded contact list, or types a number and adds it as a new contact, and the selection is
 * checked with the crowdgifting manager before moving on. Contacts are fetched once per instance
 * on activation, guarded by _isLoaded. SelectedContacts is the shared state: ContactSelected and
 * AddContact fill it, its CollectionChanged handler drives IsNextButtonEnabled, and NextClick
 * sends its phone numbers for checking. NextClick then either moves contacts reported without
 * ContainsPro out of the selection and opens the middle step, or goes straight to the second step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Components.Controls;
using Jaltario.Contacts;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Crowdgifting;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels.Payments.Crowdgifting
{
    public class CreateCrowdgiftingViewModel : PopupLoadingViewModel
    {
        private readonly IContactsManager _contactsManager;
        private readonly ICrowdgiftingManager _crowdgiftingManager;
        private readonly IAppConfigurations _appConfigurations;
        private readonly IStatusMessageService _statusMessageService;
        /// <summary>
        /// _phoneNumberRegex strips everything except digits, spaces, hyphens and plus signs from
        /// the search text, while _digitsRegex keeps digits only for the stored number.
        /// </summary>
        private readonly Regex _phoneNumberRegex;
        private readonly Regex _digitsRegex;

        /// <summary>
        /// Limit used by CheckForContactsCount: 15 entries reported as ContainsPro pass, and 16 are
        /// rejected with a status message.
        /// </summary>
        private const int CrowdgiftingReceiversCount = 15;

        private bool _isLoadedValue;

        /// <summary>
        /// This is a private property that still raises change notifications. It is set after the
        /// first contact load so that later activations reuse Contacts.
        /// </summary>
        private bool _isLoaded
        {
            get { return _isLoadedValue; }
            set
            {
                if (_isLoadedValue == value) return;

                _isLoadedValue = value;
                NotifyOfPropertyChange();
            }
        }

        private bool _isContactsAccess;

        public bool IsContactsAccess
        {
            get { return _isContactsAccess; }
            set
            {
                if (_isContactsAccess == value) return;

                _isContactsAccess = value;
                NotifyOfPropertyChange();
            }
        }

        private string _searchText = string.Empty;

        public string SearchText
        {
            get { return _searchText; }
            set
            {
                // The comparison ignores case, so a value that differs only in letter case is
                // dropped without notifying. Null is stored as an empty string.
                if (string.Equals(_searchText, value, StringComparison.OrdinalIgnoreCase)) return;

                _searchText = value ?? string.Empty;
                NotifyOfPropertyChange();
                // Example: "+7 (912) 345-67-89" becomes "+7 912 345-67-89", which is 16 characters
                // long and so enables InputItemIsEnabled.
                InputItemText = _phoneNumberRegex.Replace(_searchText, "");
                // InputItemVisibility reads _searchText directly, so it is raised here as well as
                // through the InputItemText setter.
                NotifyOfPropertyChange(() => InputItemIsEnabled);
                NotifyOfPropertyChange(() => InputItemVisibility);
            }
        }

        private int _visibleItemsCount;

        public int VisibleItemsCount
        {
            get { return _visibleItemsCount; }
            set
            {
                if (_visibleItemsCount == value) return;

                _visibleItemsCount = value;
                NotifyOfPropertyChange();
                // VisibleItemsCount comes from ItemsSourceUpdated. The manual-entry item can only
                // show when the filtered list reports zero items.
                NotifyOfPropertyChange(() => InputItemVisibility);
            }
        }

        private string _inputItemText;

        public string InputItemText
        {
            get { return _inputItemText; }
            private set
            {
                if (string.Equals(_inputItemText, value, StringComparison.OrdinalIgnoreCase)) return;

                _inputItemText = value;
                NotifyOfPropertyChange(() => InputItemIsEnabled);
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Enabled only when the filtered text is exactly 16 characters long. A null text gives
        /// false, because a null length never equals 16.
        /// </summary>
        public bool InputItemIsEnabled => InputItemText?.Length == 11 + 5;

        /// <summary>
        /// Visible only when no list items are shown and the raw search text begins with "+7 9". A
        /// null text counts as not matching.
        /// </summary>
        public Visibility InputItemVisibility => (VisibleItemsCount == 0 && (_searchText?.StartsWith("+7 9") ?? false))
            ? Visibility.Visible
            : Visibility.Collapsed;

        private bool _isNextButtonEnabled;

        public bool IsNextButtonEnabled
        {
            get { return _isNextButtonEnabled; }
            set
            {
                if (_isNextButtonEnabled == value) return;

                _isNextButtonEnabled = value;
                NotifyOfPropertyChange();
            }
        }

        private ObservableCollection<ContactItem> _contacts;

        public ObservableCollection<ContactItem> Contacts
        {
            get { return _contacts; }
            set
            {
                if (Equals(_contacts, value)) return;

                _contacts = value;
                NotifyOfPropertyChange();
            }
        }

        private ObservableCollection<ContactItem> _selectedContacts;

        public ObservableCollection<ContactItem> SelectedContacts
        {
            get { return _selectedContacts; }
            set
            {
                if (Equals(_selectedContacts, value)) return;

                _selectedContacts = value;
                NotifyOfPropertyChange();
            }
        }

        public CreateCrowdgiftingViewModel(IContactsManager contactsManager,
            IAppSettings applicationSettingsManager,
            ICrowdgiftingManager crowdgiftingManager,
            IAppConfigurations appConfigurations,
            ICapabilitiesService capabilitiesService,
            IStatusMessageService statusMessageService)
        {
            _contactsManager = contactsManager;
            _crowdgiftingManager = crowdgiftingManager;
            _appConfigurations = appConfigurations;
            _statusMessageService = statusMessageService;
            _phoneNumberRegex = new Regex("[^0-9 \\-\\+]");
            _digitsRegex = new Regex("[^0-9]");

            // Read once from the capabilities service when the view model is constructed.
            IsContactsAccess = capabilitiesService.ContactsIsEnabled;

            SelectedContacts = new ObservableCollection<ContactItem>();
            SelectedContacts.CollectionChanged += SelectedContactsCollectionChanged;
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // LoadContacts is registered through the inherited AddTask. The _isLoaded guard makes
            // repeat activations skip the fetch.
            AddTask(LoadContacts());
            SelectedContacts.CollectionChanged += SelectedContactsCollectionChanged;
        }

        protected override void OnDeactivate(bool close)
        {
            SelectedContacts.CollectionChanged -= SelectedContactsCollectionChanged;
        }

        /// <summary>
        /// Only the first successful call queries the contacts manager. After that, Contacts is
        /// left as it is.
        /// </summary>
        public async Task LoadContacts(bool isMustUpdate = false)
        {
            if (!_isLoaded)
            {
                Contacts = await _contactsManager.GetContacts(true);
                _isLoaded = true;
            }
        }

        public void ItemsSourceUpdated(ListViewItemsSourceUpdatedEventArgs args)
        {
            // A null args counts as zero visible items, which lets the manual-entry item appear.
            VisibleItemsCount = args?.ItemsCount ?? 0;
        }

        private void SelectedContactsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every add or remove recomputes whether Next is available from the current count.
            IsNextButtonEnabled = SelectedContacts.Count > 0;
        }

        public void ContactSelected(ContactSelectedEventArgs e)
        {
            ContactItem contactItem = e.ContactItem;
            if (contactItem == null) return;

            // IsChecked decides the direction: checked items are appended and unchecked ones
            // removed. Removing an item that is not in the collection changes nothing.
            if (contactItem.IsChecked)
            {
                SelectedContacts.Add(contactItem);
            }
            else
            {
                SelectedContacts.Remove(contactItem);
            }
        }

        public void ContactAddToFavorite(ContactSelectedEventArgs e)
        {
            _contactsManager.AddToFavorite(e.ContactItem);
        }

        public void ContactDeleteFromFavorite(ContactSelectedEventArgs e)
        {
            _contactsManager.DeleteFavorite(e.ContactItem);
        }

        public void AddContact()
        {
            // The name and the formatted number keep the filtered text, while Number keeps digits
            // only. For example, "+7 912 345-67-89" becomes "79123456789". This Number is what
            // CheckPhones sends and what NextClick matches against.
            var contactItem = new ContactItem
            {
                Name = InputItemText,
                PhoneNumber = new PhoneItem
                {
                    Number = _digitsRegex.Replace(InputItemText, ""),
                    NumberFormated = InputItemText,
                    IsTransfer = true
                },
                IsChecked = true,
            };
            SelectedContacts.Add(contactItem);
        }

        public async void NextClick()
        {
            // AddTask wraps CheckPhones so the call can be cancelled. A cancelled or empty result
            // ends the handler without navigating.
            TaskCancellable<List<CrowdgiftingCheckPhonesResponse.Info>> taskWithCancellation =
                await AddTask(CheckPhones());

            if(taskWithCancellation.IsCanceled || taskWithCancellation.Result.IsEmpty())
                return;

            // Phones reported without ContainsPro are trimmed so they can be compared with contact
            // numbers.
            List<string> noProPhones = taskWithCancellation.Result?.Where(phone => !phone.ContainsPro)
                    .Select(phone => phone.Phone.Trim()).ToList();

            // * максимал на контактов
            if (!CheckForContactsCount(taskWithCancellation.Result.Count(cp => cp.ContainsPro)))
                return;

            // * Есть нет Про версии
            if (noProPhones?.Count > 0)
            {
                // Contacts are matched by exact string equality on PhoneNumber.Number.
                List<ContactItem> newList =
                    SelectedContacts.Where(contact => noProPhones.Any(phone => phone.Equals(contact.PhoneNumber.Number))).ToList();
                // The loop iterates the copied list rather than SelectedContacts, so removing
                // items during the loop does not disturb the iteration. Each matched contact is
                // also unchecked.
                foreach (var contactItem in newList)
                {
                    contactItem.IsChecked = false;
                    SelectedContacts.Remove(contactItem);
                }

                // The middle step receives the removed contacts and a snapshot of what remains in
                // SelectedContacts.
                NavigationService.NavigateToViewModel<CrowdgiftingMiddleStepViewModel>(
                    new CrowdgiftingMiddleStepParameter
                    {
                        NoProVersionsContactList = newList,
                        ProVersionsContactList = SelectedContacts.ToList()
                    });
            }
            else
            {
                CrowdgiftingSecondStepParameter parameter = new CrowdgiftingSecondStepParameter
                {
                    ContactList = SelectedContacts.ToList()
                };
                // No phone lacked ContainsPro, so the whole selection goes straight to the second
                // step.
                NavigationService.NavigateToViewModel<CreateCrowdgiftingSecondViewModel>(parameter);
            }
            
        }

        /// <summary>
        /// Returns false and shows a status message when the count exceeds the limit. Otherwise it
        /// returns true.
        /// </summary>
        private bool CheckForContactsCount(int contactCount)
        {
            int maxCount = CrowdgiftingReceiversCount;
            // ReSharper disable once InvertIf
            if (contactCount > maxCount)
            {
                // maxCount and the count-dependent word form from LocalizeStrings.Get(int, string)
                // are interpolated into the message, and the result is passed through
                // LocalizeStrings.Get again.
                var maxBalanceDataText =
                    LocalizeStrings.Get(
                        $"Слишком много участников. Максимум {maxCount} {LocalizeStrings.Get(maxCount, "участник")}");
              
                _statusMessageService.SetDataToShow(maxBalanceDataText);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the digits-only Number of every selected contact. Each Info in the manager's
        /// response carries a Phone and its ContainsPro flag.
        /// </summary>
        private async Task<List<CrowdgiftingCheckPhonesResponse.Info>> CheckPhones()
        {
            // * Стаутс % про или не про
            return await _crowdgiftingManager.CheckListOfPhones(SelectedContacts.Select(contact => contact.PhoneNumber.Number));
        }
    }
}
