/*
 * Shows the demo-mode description dialog. When the user continues, it starts demo mode, loads
 * permissions, opens the main menu and closes itself. ContinueOnClick hands Continue to the base
 * class's AddTask, which runs it with a cancellation token. Analytics events mark both the dialog
 * showing and the continue click.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Authorization.Interfaces;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Core.Extensions;
using Jaltario.ViewModels.Base;

namespace Jaltario.ViewModels.Menu
{
	public class DemoViewModel : LoadingDialogViewModelBase
	{
		private readonly IDemoService _demoService;
		private readonly IWindowManager _windowManager;
		private readonly IUserConfigurations _userConfigurations;

		public DemoViewModel(IDemoService demoService, IWindowManager windowManager, IUserConfigurations userConfigurations)
		{
			_demoService = demoService;
			_windowManager = windowManager;
			DialogType = DialogType.Main;

			_userConfigurations = userConfigurations;
		}


		protected override void OnActivate()
		{
			base.OnActivate();
			AnalyticsManager.SendEvent("Auth Demo Description Show");
		}


		public void ContinueOnClick()
		{
			AddTask(Continue);
		}

		/// <summary>
		/// The token is checked only once, right after StartDemoMode; a cancel at that point ends
		/// demo mode and skips loading and navigation. The dialog closes only after the menu
		/// navigation and a 50 ms delay.
		/// </summary>
		private async Task Continue(CancellationToken cancellation)
		{
			AnalyticsManager.SendEvent("Auth Demo Description Click");
            await _demoService.StartDemoMode(cancellation);

			if (cancellation.IsCancellationRequested)
			{
				_demoService.EndDemoMode();
				return;
			}

			await _userConfigurations.LoadPermissions();

			NavigationService.NavigateToMenuViewModel();

			await Task.Delay(50);

			_windowManager.Close(this);
		}
	}
}
