/*
 * Text field that shows the user's avatar. It starts with the default contact avatar and swaps in
 * the profile avatar once that loads on a background task.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Utils;

namespace Jaltario.Payments.ViewModels.CustomFields
{
	public sealed class FieldP2PMessage : FieldText
	{
		private readonly IProfileManager _profileManager;

		private string _avatar;

		public string Avatar
		{
			get { return _avatar; }
			set
			{
				if (string.Equals(_avatar, value))
					return;
				_avatar = value;
				NotifyOfPropertyChange("Avatar");
			}
		}

		public FieldP2PMessage()
		{
			Visible = true;
			_profileManager = IoC.Get<IProfileManager>();
			Avatar = ImageUrlHelper.DefaultContactAvatarPath;
			UpdateAvatar();
		}

		private void UpdateAvatar()
		{
			Task.Factory.StartNew(async () =>
			{
				var a = await _profileManager.GetAvatarPathAsync();
				// An empty path keeps the default avatar.
				if (!string.IsNullOrEmpty(a))
					Avatar = a;
			});
		}
	}
}
