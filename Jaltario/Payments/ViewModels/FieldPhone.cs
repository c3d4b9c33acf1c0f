/*
 * Phone number field. Input is cleaned through PhoneNumberHelper, copied from display to value
 * while editable, and matched against contacts from IContactsManager in the background to fill
 * FindedContact. Read-only values, including preselected ones and any containing '*', are masked
 * for display. GetValue may add a leading digit depending on the hint, description or length
 * limits.
 */
using System.Linq;
using Caliburn.Micro;
using Jaltario.Common.Utils;
using Jaltario.Contacts;

namespace Jaltario.Payments.ViewModels
{
    /// <summary>
    /// Поле визуализации телефонного номера.
    /// </summary>
    public sealed class FieldPhone : FieldText
    {
        private ContactItem _findedContact;
        private readonly IContactsManager _contactsManager;

        public FieldPhone()
        {
            _contactsManager = IoC.Get<IContactsManager>();
        }

        public ContactItem FindedContact
        {
            get { return _findedContact; }
            set
            {
                if (Equals(_findedContact, value)) return;

                _findedContact = value;

                this.NotifyOfPropertyChange("FindedContact");
            }
        }

        public void Masked()
        {
            // Only a cleared number exactly as long as MaskedPattern is masked. The backing field
            // is written directly, so no DisplayValue notification is raised here.
            if (string.IsNullOrEmpty(_displayValue))
                return;

            var clearNumber = PhoneNumberHelper.ClearPaymentPhoneNumber(_displayValue);

            if (clearNumber.Length != PhoneNumberHelper.MaskedPattern.Length)
                return;

            _displayValue = PhoneNumberHelper.Masked(clearNumber);
        }

        protected override void SetDisplayValue(string value)
        {
            var phoneValue = PhoneNumberHelper.ClearPaymentPhoneNumber(value);

            _displayValue = phoneValue;

            // Only an editable field copies the cleaned display text back into Value.
            if (Editable)
                Value = phoneValue;

            FindContactAsync();
        }

        private async void FindContactAsync()
        {
            // Runs without being awaited. Fewer than ten characters clears FindedContact;
            // otherwise the number is searched with a leading 7, so "9001234567" is looked up as
            // "79001234567".
            string phoneNumber = _value ?? string.Empty;

            if (phoneNumber.Length < 10)
            {
                this.FindedContact = null;
                return;
            }

            var numberForSearch = string.Format("7{0}", phoneNumber);
            var currentContacts = await _contactsManager.GetContacts(false);

            var contact = currentContacts.FirstOrDefault(x => x.PhoneNumber.Number.Equals(numberForSearch));

            // Value may change while contacts load, so the result is kept only if Value still
            // equals the number that was searched for.
            if (_value != null && _value.Equals(phoneNumber))
                this.FindedContact = contact;
            else
                this.FindedContact = null;
        }

        protected override void SetTextValue(string value)
        {
            base.SetTextValue(value);

            SetDisplayValue(_value);

            // A value containing '*' is treated as already masked and locks editing.
            if (!string.IsNullOrEmpty(_value) && _value.Contains("*"))
                Editable = false;

            if (!Editable)
                Masked();
        }

        protected override string GetValue()
        {
            if (!Editable) return _value;

            // A case-insensitive match of the pattern in Description or Hint prepends 8.
            // Otherwise, MinLength and MaxLength both equal to 11 prepends 7.
            if ((Description != null && Description.ToLower().Contains("8хххххххххх")) ||
                (Hint != null && Hint.ToLower().Contains("8хххххххххх")))
            {
                return string.Format("8{0}", _value);    
            }

            if (MinLength == 11 && MaxLength == 11)
                 return string.Format("7{0}", _value);

            return _value;
        }

        protected override void SetValue(string value)
        {
            if (_value == value)
                return;

            base.SetValue(value);

            DisplayValue = value;
        }

        public override void SetPreSelectedValue(string preSelectedValue)
        {
            if (string.IsNullOrEmpty(preSelectedValue)) return;

            Editable = false;
            SetValue(preSelectedValue);
            Masked();
        }
    }
}
