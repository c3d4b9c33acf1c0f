/*
 * Header for an account receiver: fixed account image and localized label, with the account value
 * shown as subtext.
 */
using Jaltario.Common.Utils;

namespace Jaltario.Payments.ViewModels.CustomFields
{
	public sealed class FieldP2PAccountHeader : FieldP2PImageHeader
	{
		public FieldP2PAccountHeader()
		{
			Image = ImageUrlHelper.AccountImage;
			MainText = LocalizeStrings.Get("Счет");
		}

		protected override void SetValue(string value)
		{
			base.SetValue(value);
			SubText = Value;
		}
	}
}
