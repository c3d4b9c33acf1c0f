/*
 * Base for receiver headers: a field made visible on creation, holding an image, a main text and a
 * subtext. Each raises a change notification only when its string actually differs.
 */
namespace Jaltario.Payments.ViewModels.CustomFields
{
	public abstract class FieldP2PImageHeader : FieldViewModel
	{
		private string _image;

		public string Image
		{
			get { return _image; }
			set
			{
				// The static string.Equals is ordinal and treats two nulls as equal.
				if (string.Equals(_image, value))
					return;
				_image = value;
				NotifyOfPropertyChange("Image");
			}
		}

		private string _mainText;

		public string MainText
		{
			get { return _mainText; }
			set
			{
				if (string.Equals(_mainText, value))
					return;
				_mainText = value;
				NotifyOfPropertyChange("MainText");
			}
		}

		private string _subText;

		public string SubText
		{
			get { return _subText; }
			set
			{
				if (string.Equals(_subText, value))
					return;
				_subText = value;
				NotifyOfPropertyChange("SubText");
			}
		}

		protected FieldP2PImageHeader()
		{
			Visible = true;
		}
	}
}
