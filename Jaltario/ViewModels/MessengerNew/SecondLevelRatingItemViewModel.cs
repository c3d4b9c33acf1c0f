/*
 * Holds one selectable item of a second-level rating list: an id, an image reference, a
 * description text and a selection flag, each bindable. Every setter returns early when the value
 * is unchanged, so notifications fire only on real changes. Strings compare ordinally, so a change
 * in letter case alone still notifies.
 */
using System;
using Caliburn.Micro;

namespace Jaltario.ViewModels.MessengerNew
{
	public class SecondLevelRatingItemViewModel : PropertyChangedBase
	{
		#region Properties

		private int _id;
		public int Id
		{
			get
			{
				return _id;
			}
			set
			{
				if (_id == value)
				{
					return;
				}

				_id = value;
				NotifyOfPropertyChange(() => Id);
			}
		}

		private string _itemImage;
		public string ItemImage
		{
			get
			{
				return _itemImage;
			}
			set
			{
				if (string.Equals(_itemImage, value, StringComparison.Ordinal))
				{
					return;
				}
				_itemImage = value;
				NotifyOfPropertyChange(() => ItemImage);
			}
		}

		private string _description;
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				if (string.Equals(_description, value, StringComparison.Ordinal))
				{
					return;
				}
				_description = value;
				NotifyOfPropertyChange(() => Description);
			}
		}

		private bool _isSelected;
		public bool IsSelected
		{
			get
			{
				return _isSelected;
			}
			set
			{
				if (_isSelected == value)
				{
					return;
				}

				_isSelected = value;
				NotifyOfPropertyChange(() => IsSelected);
			}
		}
		#endregion
	}
}
