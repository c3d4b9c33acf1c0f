/*
 * Header for a phone receiver that first shows the raw number, then looks it up in the contacts
 * list on a background task. On a match it shows the contact's name, image and formatted phone,
 * and keeps the image current as the contact's ImageUrl changes. Without a match it shows the
 * formatted number.
 */
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common.Utils;
using Jaltario.Contacts;

namespace Jaltario.Payments.ViewModels.CustomFields
{
	public sealed class FieldP2PContactHeader : FieldP2PImageHeader
	{
		private readonly IContactsManager _contactsManager;

		private ContactItem _contact;

		public ContactItem Contact
		{
			get { return _contact; }
			private set
			{
				if (Equals(_contact, value))
					return;
				_contact = value;
				NotifyOfPropertyChange("Contact");
			}
		}

		public FieldP2PContactHeader()
		{
			// The placeholder contact supplies the initial image until a lookup finds a real one.
			_contactsManager = IoC.Get<IContactsManager>();
			Contact = new ContactItem();
			Image = Contact.ImageUrl;
		}

		protected override void SetValue(string value)
		{
			base.SetValue(value);
			MainText = value;
			Task.Factory.StartNew(async () =>
			{
				var contacts = await _contactsManager.GetContacts(true);
				// The first contact whose number contains the value is taken.
				var c = contacts.FirstOrDefault(cn => cn.PhoneNumber.Number.Contains(value));
				if (c == null)
				{
					MainText = PhoneNumberHelper.Formated(value);
					return;
				}
				Contact = c;
				Contact.PropertyChanged += ContactOnPropertyChanged;
				Image = Contact.ImageUrl;
				MainText = Contact.Name;
				SubText = PhoneNumberHelper.Formated(PhoneNumberHelper.ClearPaymentPhoneNumber(Contact.PhoneNumber.Number));
			});
		}

		private void ContactOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only ImageUrl changes are followed; other contact changes do not update the header.
			if (e.PropertyName == nameof(Contact.ImageUrl))
				Image = Contact.ImageUrl;
		}
	}
}
