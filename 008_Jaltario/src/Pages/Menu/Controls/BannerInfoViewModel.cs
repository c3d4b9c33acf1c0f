// BannerInfoViewModel is a plain view model that the first commit keeps in BannerInfoView.xaml.cs beside its XAML page;
// that file is in the visual layer and outside this build, so the view model stands here unchanged.
using Jaltario.Common;
using Jaltario.ViewModels;

namespace Jaltario.Pages.Menu.Controls
{
	public class BannerInfoViewModel : DialogViewModelBase
	{
		private readonly IWindowManager _windowManager;

		private BannerViewModel _bannerViewModel;
		public BannerViewModel BannerViewModel
		{
			get
			{
				return _bannerViewModel;
			}
			set
			{
				if (Equals(_bannerViewModel, value)) return;

				_bannerViewModel = value;
				// DialogData reads through BannerViewModel, so its change is raised whenever the
				// banner is replaced.
				NotifyOfPropertyChange(() => DialogData);
				NotifyOfPropertyChange(() => BannerViewModel);
			}
		}

		public AppConfigSetting.DialogBannerData DialogData
		{
			get
			{
				// Throws if BannerViewModel is still null when a binding reads it.
				return BannerViewModel.DialogData;
			}
		}

		public BannerInfoViewModel(IWindowManager windowManager)
		{
			_windowManager = windowManager;
		}

		/// <summary>
		/// The banner action runs before the dialog closes, and analytics is sent before either.
		/// </summary>
		public void ContinueButtonClick()
		{
			AnalyticsManager.SendEvent("Banner DialogAction");

			BannerViewModel.BannerAction();
			_windowManager.Close(this);
		}
	}
}
