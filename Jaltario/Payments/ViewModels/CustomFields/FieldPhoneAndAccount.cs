/*
 * Field with two tabs, phone and account, each backed by its own sub-field created from the same
 * server field data. Switching tabs carries the previous tab's value into the new tab's display
 * and clears the other tab's display. GetValue reports only the active tab's value, while SetValue
 * writes to both so either tab is filled.
 */
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Payments.Services;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class FieldPhoneAndAccount : FieldViewModel
    {
        private SelectedTab _selectedTab;
        private FieldPhone _phone;
        private string _phoneButtonTitle;
        private FieldNumber _account;
        private string _accountButtonTitle;

        public SelectedTab SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                if (value == _selectedTab) return;

                _selectedTab = value;
                NotifyOfPropertyChange("SelectedTab");

                // Moves the entered number across. When switching to Phone, Account's Value
                // becomes Phone's display text and Account's display is cleared; the reverse
                // happens for Account. Phone and Account must already exist.
                if (SelectedTab == SelectedTab.Phone)
                {
                    Phone.DisplayValue = Account.Value;
                    Account.DisplayValue = string.Empty;
                }
                else
                {
                    Account.DisplayValue = Phone.Value;
                    Phone.DisplayValue = string.Empty;
                }
            }
        }

        public FieldPhone Phone
        {
            get { return _phone; }
            set
            {
                if (Equals(_phone, value)) return;

                _phone = value;
                NotifyOfPropertyChange("Phone");
            }
        }

        public string PhoneButtonTitle
        {
            get { return _phoneButtonTitle; }
            set
            {
                if (string.Equals(_phoneButtonTitle, value)) return;
                _phoneButtonTitle = value;
                NotifyOfPropertyChange("PhoneButtonTitle");
            }
        }

        public FieldNumber Account
        {
            get { return _account; }
            set
            {
                if (Equals(_account, value)) return;

                _account = value;
                NotifyOfPropertyChange("Account");
            }
        }

        public string AccountButtonTitle
        {
            get { return _accountButtonTitle; }
            set
            {
                if (string.Equals(_accountButtonTitle, value)) return;
                _accountButtonTitle = value;
                NotifyOfPropertyChange("AccountButtonTitle");
            }
        }

        protected override void SetFieldData(Field field)
        {
            // Both sub-fields are created before the tab is set and before the base call, because
            // the SelectedTab setter and SetValue dereference them.
            Phone = Create<FieldPhone>(field);
            Account = Create<FieldNumber>(field);

            SelectedTab = SelectedTab.Phone;

            base.SetFieldData(field);
        }

        protected override string GetValue()
        {
            return SelectedTab == SelectedTab.Phone ? Phone.Value : Account.Value;
        }

        protected override void SetValue(string value)
        {
            base.SetValue(value);

            // Both sub-fields get the same value, so the choice of tab does not lose it.
            Account.Value = value;
            Phone.Value = value;
        }

        /// <summary>
        /// Same as assigning SelectedTab; an unchanged tab does nothing.
        /// </summary>
        public void ChangeTab(SelectedTab tab)
        {
            SelectedTab = tab;
        }
    }
}
