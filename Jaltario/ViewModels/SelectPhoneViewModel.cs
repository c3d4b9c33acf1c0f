/*
 * Lets the user pick a phone number from contacts and writes it into a calling form field. When
 * the view loads, contacts are fetched as a cancellable task and are shown only if that task was
 * not cancelled. Choosing a contact crops its number into the Parameter field, when one is set,
 * and navigates back. Favorite add and remove actions pass the contact straight to the contacts
 * manager.
 */
using System;
using System.Collections.ObjectModel;
using Jaltario.Common;
using Jaltario.Common.Utils;
using Jaltario.Common.ViewModels;
using Jaltario.Components.Controls;
using Jaltario.Contacts;
using Jaltario.Payments.ViewModels;

namespace Jaltario.ViewModels
{
    public class SelectPhoneViewModel : PopupLoadingViewModel
    {
        private readonly IContactsManager _phoneManager;
        private ObservableCollection<ContactItem> _contactsList;

        public ObservableCollection<ContactItem> ContactsList
        {
            get { return _contactsList; }
            set
            {
                // Skips the change notification when the same or an equal collection is assigned
                // again.
                if (Equals(_contactsList, value))
                {
                    return;
                }
                _contactsList = value;
                NotifyOfPropertyChange(() => ContactsList);
            }
        }

        public SelectPhoneViewModel(IContactsManager phoneManager)
        {
            _phoneManager = phoneManager;
        }

        protected override async void OnViewLoaded(object view)
        {
            base.OnViewLoaded(view);
            TaskCancellable<ObservableCollection<ContactItem>> cancellableTask = await AddTask(_phoneManager.GetContacts(true));
            // On cancellation ContactsList keeps its earlier value, which is null if nothing has
            // loaded yet.
            if (!cancellableTask.IsCanceled)
            {
                ContactsList = cancellableTask.Result;
            }
        }

        /// <summary>
        /// The field that receives the chosen number; it must be set before a contact is picked, or
        /// the choice is discarded.
        /// </summary>
        private FieldViewModel _parameter;
        public FieldViewModel Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value))
                {
                    return;
                }
                _parameter = value;
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        public void ContactSelected(ContactSelectedEventArgs e)
        {
            string phoneNumber = e.ContactItem.PhoneNumber.Number;

            if (Parameter != null) Parameter.Value = PhoneNumberHelper.CropNumber(phoneNumber);
            
            // Runs whether or not Parameter was set, so the popup always closes after a pick.
            NavigationService.GoBack();
        }

        public void ContactAddToFavorite(ContactSelectedEventArgs e)
        {
            _phoneManager.AddToFavorite(e.ContactItem);
        }

        public void ContactDeleteFromFavorite(ContactSelectedEventArgs e)
        {
            _phoneManager.DeleteFavorite(e.ContactItem);
        }
    }
}
