/*
 * Shows the contacts whose check came back without ContainsPro and lets the user send each of them
 * an invite SMS. It then continues to the second step with the remaining contacts. Everything it
 * displays is derived from Parameter, whose setter raises notifications for the dependent
 * properties.
 */
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Utils;
using Jaltario.Contacts;
using Jaltario.Core;
using System.Collections.Generic;

namespace Jaltario.ViewModels.Payments.Crowdgifting
{
    public class CrowdgiftingMiddleStepViewModel : ViewModelBase
    {
        private readonly ISystemComponentsManager _systemComponentsManager;
       
        private CrowdgiftingMiddleStepParameter _parameter;

        public CrowdgiftingMiddleStepParameter Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value)) return;
                _parameter = value;
                // The dependent properties have no backing fields, so each one must be notified
                // here whenever Parameter changes.
                NotifyOfPropertyChange(() => NoProVersionsContactList);
                NotifyOfPropertyChange(() => NoProVersionsContactsCount);
                NotifyOfPropertyChange(() => PageTitle);
                NotifyOfPropertyChange(() => HaveProVersionsContacts);
                NotifyOfPropertyChange();
            }
        }

        public List<ContactItem> NoProVersionsContactList => Parameter?.NoProVersionsContactList;

        private int NoProVersionsContactsCount => NoProVersionsContactList?.Count ?? 0;

        public bool HaveProVersionsContacts => (Parameter?.ProVersionsContactList?.Count > 0);

        /// <summary>
        /// Empty when there are no such contacts. Otherwise a count of 3 gives "3 " followed by the
        /// count-dependent localized phrase.
        /// </summary>
        public string PageTitle =>
            NoProVersionsContactList != null && NoProVersionsContactsCount > 0
                ? $"{NoProVersionsContactsCount} {LocalizeStrings.Get(NoProVersionsContactsCount, "участник не получит запрос")}"
                : "";

        public CrowdgiftingMiddleStepViewModel(ISystemComponentsManager systemComponentsManager)
        {
            _systemComponentsManager = systemComponentsManager;
        }

        public void SendSms(ContactItem item)
        {
            if (item == null) return;

            // The invite uses the localized text under the key CrowdgiftingSmsInviteText and is
            // sent to the contact's digits-only number.
            string smsText = LocalizeStrings.Get("CrowdgiftingSmsInviteText");
            _systemComponentsManager.SendSms(item.PhoneNumber.Number, smsText);
        }

        public void BackButtonClick()
        {
            NavigationService.GoBack();
        }

        public void NextClick()
        {
            // Navigation happens only when at least one contact remained after the check.
            // Otherwise the click is ignored.
            if (Parameter?.ProVersionsContactList?.Count > 0)
            {
                NavigationService.NavigateToViewModel<CreateCrowdgiftingSecondViewModel>(
                    new CrowdgiftingSecondStepParameter() {ContactList = Parameter?.ProVersionsContactList});
            }
        }
    }

    // * для промежуточного окна
    public class CrowdgiftingMiddleStepParameter
    {
        /// <summary>
        /// Filled by CreateCrowdgiftingViewModel.NextClick: this list holds the removed contacts,
        /// and ProVersionsContactList holds the remaining selection.
        /// </summary>
        public List<ContactItem> NoProVersionsContactList { get; set; }
        public List<ContactItem> ProVersionsContactList { get; set; }
    }
}
