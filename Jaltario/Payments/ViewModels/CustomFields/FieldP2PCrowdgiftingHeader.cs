/*
 * Header for an incoming crowdgifting request. The name, first phone and image come from the
 * request, and the image follows later ImageUrl changes. A null request is replaced by an empty
 * one with no texts set, so the field value then becomes the main text.
 */
using System.ComponentModel;
using System.Linq;
using Jaltario.Crowdgifting;

namespace Jaltario.Payments.ViewModels.CustomFields
{
	public sealed class FieldP2PCrowdgiftingHeader : FieldP2PImageHeader
	{
		public IncomingCrowdgiftingRequest Contact { get; }

		public FieldP2PCrowdgiftingHeader(IncomingCrowdgiftingRequest incomingCrowdgifting)
		{
			Contact = incomingCrowdgifting;
			if (Contact == null)
			{
				Contact = new IncomingCrowdgiftingRequest();
				return;
			}
			MainText = Contact.Name;
			SubText = Contact.Phones.FirstOrDefault();
			Image = Contact.ImageUrl;
			Contact.PropertyChanged += ContactOnPropertyChanged;
		}

		protected override void SetValue(string value)
		{
			base.SetValue(value);
			if (string.IsNullOrEmpty(MainText))
				MainText = Value;
		}

		private void ContactOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Crowdgifting.CrowdgiftingRequest.ImageUrl))
				Image = Contact.ImageUrl;
		}
	}
}
