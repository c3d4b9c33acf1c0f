/*
 * A dialog view model that lets the user enter a promo code, activates it through the promo code
 * manager, and then shows the activated promo in a success state. The Next button does one of two
 * things: before success it runs activation through the base class's AddTask, and after success it
 * clears the deposit-opening manager and closes the window. PageStatus and PromoCode together
 * decide IsActivateButtonEnabled, so both setters also raise change notification for it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.DepositOpening;
using Jaltario.Payments.Models;
using Jaltario.Utils;

namespace Jaltario.ViewModels.Payments.DepositOpening
{
	[DemoMarker(false)]
	public class PromoActivationViewModel : LoadingDialogViewModelBase
	{
		#region private fields

		private readonly IStatusMessageService _statusMessageService;
		private readonly IPromoCodeManager _promoCodeManager;
		private readonly IDepositOpeningManager _depositOpeningManager;
		private readonly IResourcesManager _resourcesManager;
		private readonly IWindowManager _windowManager;
		private ActivationStatus _pageStatus;
		private string _promoCode;
		private PromoCode _activePromoCode;
		private bool _isPromoActivated;

		#endregion

		#region public properties

		public ActivationStatus PageStatus
		{
			get
			{
				return _pageStatus;
			}
			set
			{
				if (_pageStatus == value)
				{
					return;
				}

				_pageStatus = value;
				// IsActivateButtonEnabled is derived from PageStatus, so it must be re-notified
				// whenever the status changes.
				NotifyOfPropertyChange("IsActivateButtonEnabled");
				NotifyOfPropertyChange("PageStatus");
			}
		}

		public string PromoCode
		{
			get
			{
				return _promoCode;
			}
			set
			{
				// With ordinal comparison, only an exact text change raises notifications.
				if (string.Equals(_promoCode, value, StringComparison.Ordinal))
				{
					return;
				}

				_promoCode = value;
				NotifyOfPropertyChange("IsActivateButtonEnabled");
				NotifyOfPropertyChange("PromoCode");
			}
		}

		public PromoCode ActivePromoCode
		{
			get
			{
				return _activePromoCode;
			}
			set
			{
				if (Equals(_activePromoCode, value))
				{
					return;
				}

				_activePromoCode = value;
				// ActivePromoName and ActivePromoDescription are computed from this value, so they
				// are notified along with it.
				NotifyOfPropertyChange("ActivePromoName");
				NotifyOfPropertyChange("ActivePromoDescription");
				NotifyOfPropertyChange("ActivePromoCode");
			}
		}

		public string ActivePromoName
		{
			get
			{
				var promoCode = ActivePromoCode;
				// This returns null when no promo is active.
				return promoCode?.ShortName.TrimMiddle();
			}
		}

		public string ActivePromoDescription
		{
			get
			{
				var promoCode = ActivePromoCode;
				return promoCode?.Description.TrimMiddle();
			}
		}

		public bool IsActivateButtonEnabled
		{
			get
			{
				// After success the button stays enabled even if the code text is empty, because
				// it then acts as close. For example, an empty code with a non-success status
				// gives false.
				return !string.IsNullOrEmpty(PromoCode) || PageStatus == ActivationStatus.Success;
			}
		}

		public bool IsPromoActivated
		{
			get
			{
				return _isPromoActivated;
			}
			set
			{
				if (_isPromoActivated == value)
				{
					return;
				}

				_isPromoActivated = value;
				NotifyOfPropertyChange("IsPromoActivated");
			}
		}

		#endregion

		#region constructors

		public PromoActivationViewModel(IStatusMessageService statusMessageService, IPromoCodeManager promoCodeManager, IDepositOpeningManager depositOpeningManager, IResourcesManager resourcesManager, IWindowManager windowManager)
		{
			_statusMessageService = statusMessageService;
			_promoCodeManager = promoCodeManager;
			_depositOpeningManager = depositOpeningManager;
			_resourcesManager = resourcesManager;
			_windowManager = windowManager;
			DialogType = DialogType.Main;
			IsPromoActivated = false;
		}

		#endregion

		#region public methods

		public override void SetStatusBarColors()
		{
			// After success the status bar is green with white text; otherwise the base colors are
			// used.
			if (PageStatus == ActivationStatus.Success)
			{
				SystemComponentsManager.SetStatusBarBackgroundColor(_resourcesManager.SbGreenColor);
				SystemComponentsManager.SetStatusBarForegroundColor(Windows.UI.Colors.White.ToString());
			}
			else
			{
				base.SetStatusBarColors();
			}
		}
       
		public async void NextButtonClick()
		{
			if (PageStatus == ActivationStatus.Success)
			{
				(_depositOpeningManager as ICleanable)?.Clean(CleaningState.Full);
				_windowManager.Close(this);
			}
			else
			{
				AnalyticsManager.SendEvent("PromoCode Activate Click");
				await AddTask(ActivatePromo);
			}
		}

		#endregion

		#region private methods

		private async Task ActivatePromo(CancellationToken token)
		{
			string value = PromoCode;

			// The value is passed by ref and may be adjusted; a non-empty returned message means
			// the input is rejected.
			var availabilityErrorMessage = Helpers.CheckUnavailableSymbols(ref value, LocalizeStrings.Get("Промо-код"));
			if (!string.IsNullOrEmpty(availabilityErrorMessage))
			{
				_statusMessageService.SetDataToShow(availabilityErrorMessage);
				// The adjusted text is written back to PromoCode, which raises its change
				// notifications.
				PromoCode = value;
				return;
			}
			
			var promo = await _promoCodeManager.ActivatePromoCode(value);

			// A cancelled or null activation leaves the page in its current, non-success state.
			if (token.IsCancellationRequested || promo == null)
			{
				return;
			}

			AnalyticsManager.SendEvent("PromoCode Activate Completed");
			ActivePromoCode = promo;
			// PageStatus must be set before SetStatusBarColors, because that method reads it to
			// pick the green colors.
			PageStatus = ActivationStatus.Success;
			IsPromoActivated = true;
			SetStatusBarColors();
		}

		#endregion
	}
}
