/*
 * Drives a pre-login camera page that scans a barcode to register a promotion ID. A captured
 * barcode is checked and its digits are handed to the promotion manager. If they are accepted, the
 * view briefly shows a success message and then goes to the menu; if not, it moves to the failure
 * page. A hand-input button skips scanning and opens the registration page instead. Analytics
 * events record the page display and each scan result.
 */
using Caliburn.Micro;
using Jaltario.Common.Utils;
using Jaltario.Pages.Payments.ServicesPayment.Controls;
using Jaltario.Promotion;
using Jaltario.Utils;
using System.Threading.Tasks;
using Jaltario.Common;

namespace Jaltario.ViewModels.Promotion
{
    [PreLoginMarker(true)]
    public class PromotionBarcodeViewModel : ViewModelBase
    {
        private readonly IPromotionManager _promotionManager;
        /// <summary>
        /// Starts in the waiting state, so the prompt text shows until a barcode is accepted.
        /// </summary>
        private BarcodeStatus _barcodeStatus = BarcodeStatus.WaitScaning;

        public BarcodeStatus BarcodeStatus
        {
            get { return _barcodeStatus; }
            set
            {
                if (_barcodeStatus != value)
                {
                    _barcodeStatus = value;
                    // StatusText is computed from BarcodeStatus, so it must be re-announced
                    // whenever the status actually changes; setting the same value raises nothing.
                    NotifyOfPropertyChange("StatusText");
                    NotifyOfPropertyChange("BarcodeStatus");
                }
            }
        }

        public string StatusText
        {
            get
            {
                // Only Success swaps the two-line scanning prompt for the completion message;
                // every other status shows the prompt.
                return BarcodeStatus == BarcodeStatus.Success
                    ? LocalizeStrings.Get("Сканирование успешно завершено!")
                    : LocalizeStrings.Get("Наведите камеру на штрих-код.") + "\n" +
                      LocalizeStrings.Get("Сканирование произойдет автоматически.");
            }
        }

        public PromotionBarcodeViewModel(IPromotionManager promotionManager)
        {
            _promotionManager = promotionManager;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            AnalyticsManager.SendEvent("Promotion Scan Barcode Page Show");
        }

        public async void OnBarcodeCaptured(BarcodeCapturedEventArgs e)
        {
            if (CheckBarcode(e.Barcode))
            {
                BarcodeStatus = BarcodeStatus.Success;
                // Setting Success first and then waiting half a second leaves the success message
                // on screen before navigation replaces the page.
                await Task.Delay(500);

                SendScanningEvent(true);
                NavigationService.NavigateToMenuViewModel(-1);
            }
            else
            {
                SendScanningEvent(false);
                NavigationService.NavigateToViewModel<PromotionFailBarcodeViewModel>();
            }
        }

        public async void HandInputCodeClick()
        {
            AnalyticsManager.SendEvent("Promotion Scan Barcode Go HandInput Click");
            NavigationService.NavigateToViewModel<PromotionRegistrationViewModel>();
        }

        private bool CheckBarcode(string barcode)
        {
            // Barcodes without the "PersAcc" marker are rejected before the promotion manager is
            // consulted.
            if (!barcode.Contains("PersAcc"))
                return false;

            // Strips every non-digit character, so for example "PersAcc=0012345" becomes
            // "0012345".
            var re = new System.Text.RegularExpressions.Regex(@"\D");
            string repl = re.Replace(barcode, "");

            return _promotionManager.TrySetPromotionId(repl);
        }

        private void SendScanningEvent(bool scanningResult)
        {
            AnalyticsManager
                .WithParam("Barcode Scanning Result", scanningResult)
                .SendEvent("Scanning Barcode");
        }
    }
}
