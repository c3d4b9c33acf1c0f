/*
 * Loads the contact list for a transfer screen through the contacts manager and exposes it, with
 * loaded and access flags, for binding. The access flag is read from the capabilities service when
 * the object is built. Load then fetches the contacts, replaces the Contacts collection and marks
 * the object loaded, so later calls skip the fetch unless forced.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Jaltario.Contacts;
using Jaltario.Core.Interfaces;
using Jaltario.ViewModels;

namespace Jaltario.Payments.P2PTransfer
{
    public class P2PContactsViewModel : ViewModelBase
    {
        private readonly IContactsManager _contactsManager;
        private bool _isLoaded;
        private ObservableCollection<ContactItem> _contacts;
        private bool _isContactsAccess;

        public bool IsLoaded
        {
            get { return _isLoaded; }
            set
            {
                if (_isLoaded == value)
                {
                    return;
                }

                _isLoaded = value;

                NotifyOfPropertyChange("IsLoaded");
            }
        }

        public ObservableCollection<ContactItem> Contacts
        {
            get { return _contacts; }
            set
            {
                if (Equals(_contacts, value))
                {
                    return;
                }

                _contacts = value;

                NotifyOfPropertyChange("Contacts");
            }
        }

        public bool IsContactsAccess
        {
            get { return _isContactsAccess; }
            set
            {
                if (_isContactsAccess == value)
                {
                    return;
                }

                _isContactsAccess = value;

                NotifyOfPropertyChange("IsContactsAccess");
            }
        }

        public P2PContactsViewModel(IContactsManager contactsManager, ICapabilitiesService capabilitiesService)
        {
            _contactsManager = contactsManager;

            // Set once here from the service; nothing in this class reads the service again.
            IsContactsAccess = capabilitiesService.ContactsIsEnabled;
        }

        /// <summary>
        /// Loads contacts once per instance. After IsLoaded becomes true, a later call returns at once
        /// without fetching again, unless isMustUpdate is true.
        /// </summary>
        public async Task Load(bool isMustUpdate = false)
        {
            if (IsLoaded && !isMustUpdate)
            {
                return;
            }

            bool isIncognito = await _contactsManager.GetIncognito();
            // Both awaits run in sequence. If either throws, the exception propagates from Load
            // and IsLoaded is left as it was, so a first load that fails is retried on the next
            // call.
            var contacts = await _contactsManager.GetContacts(true);

            ObservableCollection<ContactItem> tmpContacts;
            tmpContacts = contacts;
            // The whole collection is swapped rather than edited, so bindings get a single
            // Contacts change. Equals compares the collections by reference, so assigning the same
            // instance raises nothing.
            Contacts = tmpContacts;

            IsLoaded = true;
        }
    }
}
