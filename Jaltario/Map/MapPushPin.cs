/*
 * View model for a cash-machine map pin: it chooses the pin and list icon paths and an opacity
 * from the objects grouped on the pin, and raises change notifications. It keeps no state of its
 * own beyond the event.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Jaltario.Models;

namespace Jaltario.Map
{
	public class MapPushPin : BasePushPin<Cashmachine>, INotifyPropertyChanged
	{
		public MapPushPin() : base()
		{ }

		public MapPushPin(double lat, double lon, Cashmachine obj) : base(lat, lon, obj)
		{ }

		public MapPushPin(MapPushPin copy) : base(copy)
		{ }

		public string PinImage
		{
			get
			{
				// A pin grouping more than one object shows the mixed icon whatever their types.
				// Otherwise the first object's type picks the icon, and an unmatched type gives an
				// empty path.
				if (ObjectsList.Count > 1)
				    return "/Resources/Images/Cashpoints/Map/mix.png";
				
				if (ObjectsList[0].ObjType == ObjType.atm)
				    return "/Resources/Images/Cashpoints/Map/atm.png";
				
				if (ObjectsList[0].ObjType == ObjType.ipk)
				    return "/Resources/Images/Cashpoints/Map/terminal.png";
				
				if (ObjectsList[0].ObjType == ObjType.branch)
				    return "/Resources/Images/Cashpoints/Map/department.png";
				
				return "";
			}
		}

		public string ListImage
		{
			get
			{
				// Uses the same choice as PinImage, taken from the List image folder.
				if (ObjectsList.Count > 1)
				    return "/Resources/Images/Cashpoints/List/mix.png";
				
				if (ObjectsList[0].ObjType == ObjType.atm)
				    return "/Resources/Images/Cashpoints/List/atm.png";
				
				if (ObjectsList[0].ObjType == ObjType.ipk)
				    return "/Resources/Images/Cashpoints/List/terminal.png";
				
				if (ObjectsList[0].ObjType == ObjType.branch)
				    return "/Resources/Images/Cashpoints/List/department.png";
				
				return "";
			}
		}

		/// <summary>
		/// Dims to 0.5 only when every grouped object is inactive. Example: for two objects with
		/// one active, All is false, so the result is 1.0.
		/// </summary>
		public double ElementOpacity => ObjectsList.All(x => !x.IsActive) ? 0.5 : 1.0;

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Applying NonSerialized to the backing field keeps subscribers out of the pin's
		/// serialized form.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;

		public virtual void OnPropertyChanged(string propertyName)
		{
			// Copying to a local keeps the null check and the call on the same delegate.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
