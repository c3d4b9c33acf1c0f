/*
 * Failure page shown after a scanned barcode is rejected; it logs its display and offers a way to
 * type the number by hand.
 */
using Jaltario.Common;
using Jaltario.Pages.Payments;
using Jaltario.Utils;
using Caliburn.Micro;
using Jaltario.Promotion;

namespace Jaltario.ViewModels.Promotion
{
    [PreLoginMarker(true)]
    public class PromotionFailBarcodeViewModel : ViewModelBase
    {
        protected override void OnActivate()
        {
            base.OnActivate();

            AnalyticsManager.SendEvent("Promotion Scan Fail Page Show");
        }

        /// <summary>
        /// Leads to the same hand-input page as the scanner's button.
        /// </summary>
        public void EnterPersonnelNumber()
        {
            NavigationService.NavigateToViewModel<PromotionRegistrationViewModel>();
        }
    }
}
