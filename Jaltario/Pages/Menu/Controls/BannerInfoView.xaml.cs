/*
 * Dialog for a banner: it shows the banner's dialog data and, on continue, logs an analytics
 * event, runs the banner's action and then closes itself.
 */
using Windows.UI.Xaml.Controls;

using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.ViewModels;
using System.Collections. Generic;


namespace Jaltario.Pages.Menu.Controls
{
	public sealed partial class BannerInfoView : Page
	{
		public BannerInfoView()
		{
			this.InitializeComponent();
		}
	}
	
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
				// Equal values are ignored; otherwise DialogData is also announced, since it is
				// read through BannerViewModel.
				if (Equals(_bannerViewModel, value)) return;

				_bannerViewModel = value;
				NotifyOfPropertyChange(() => DialogData);
				NotifyOfPropertyChange(() => BannerViewModel);
			}
		}

		public AppConfigSetting.DialogBannerData DialogData
		{
			get
			{
				// BannerViewModel must be set before this is read.
				return BannerViewModel.DialogData;
			}
		}

		public BannerInfoViewModel(IWindowManager windowManager)
		{
			_windowManager = windowManager;
		}

		public void ContinueButtonClick()
		{
			AnalyticsManager.SendEvent("Banner DialogAction");

			BannerViewModel.BannerAction();
			_windowManager.Close(this);
		}
	}
}
