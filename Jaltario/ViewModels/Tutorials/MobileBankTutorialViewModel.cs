/*
 * Reports the mobile bank tutorial as enabled only when the app's MobileBank flag is set and the
 * user's MobileBankRegistration permission is Ufs.
 */
namespace Jaltario.ViewModels.Tutorials
{
	using Common;
	using Common.Configuration;
	using Common.Models;

	public class MobileBankTutorialViewModel : ITutorialViewModel
	{
		private readonly IAppConfigurations _appConfigurations;
		private readonly IUserConfigurations _userConfigurations;

		public MobileBankTutorialViewModel(IAppConfigurations appConfigurations, IUserConfigurations userConfigurations)
		{
			_appConfigurations = appConfigurations;
			_userConfigurations = userConfigurations;
		}

		public bool IsEnabled()
		{
			// The && short-circuits, so the user setting is read only when the app flag is on.
			return _appConfigurations.MobileBank && _userConfigurations.MobileBankRegistration == PermissionValue.Ufs;
		}
	}
}
