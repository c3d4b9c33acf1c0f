/*
 * Settings view model whose State is fixed to NoAuth, so the base class treats the user as not
 * logged in and hides the analytics and personalization rows.
 */
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Core.Interfaces;
using Jaltario.Strings;
using Jaltario.Utils;
using Jaltario.ViewModels.Tools;
using Windows.UI.Xaml.Navigation;

namespace Jaltario.ViewModels.Profile
{
    [PreLoginMarker(true)]
    public class BeforLoginedSettingsViewModel : SettingsViewModel
    {
		public override SettingsVisualState State
		{
		    get { return SettingsVisualState.NoAuth; }
		}
	}
}
