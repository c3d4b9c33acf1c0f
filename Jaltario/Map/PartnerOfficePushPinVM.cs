/*
 * View model for a partner-office map pin that adds only change notification to the shared pin
 * base. Its constructors pass their arguments straight to the base.
 */
using System;
using System.ComponentModel;
using Jaltario.Models;

namespace Jaltario.Map
{
	public class PartnerOfficePushPinVM : BasePushPin<PartnerOffice>, INotifyPropertyChanged
	{
		public PartnerOfficePushPinVM() : base()
		{ }

		public PartnerOfficePushPinVM(double lat, double lon, PartnerOffice obj) : base(lat, lon, obj)
		{ }

		public PartnerOfficePushPinVM(PartnerOfficePushPinVM copy) : base(copy)
		{ }

		#region INotifyPropertyChanged Members

		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		public virtual void OnPropertyChanged(string propertyName)
		{
			// The local copy means a subscriber removed after the check is still called safely.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
