/*
 * Handles typing a promotion number by hand before login. Pressing Enter in the text box, or
 * calling StartPromotionRegistration directly, passes the text to the promotion manager. If the
 * number is accepted, the user goes to the menu; otherwise a status message asks for a
 * 6-to-10-digit number and the page stays open. The result of each attempt is logged.
 */
using Windows.System;
using Jaltario.Common;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Utils;
using Jaltario.Promotion;
using Jaltario.Utils;

namespace Jaltario.ViewModels.Promotion
{
    [PreLoginMarker(true)]
    public class PromotionRegistrationViewModel : PopupLoadingViewModel
    {
        private readonly IPromotionManager _promotionManager;
        private readonly IStatusMessageService _statusMessageService;

        public PromotionRegistrationViewModel(IPromotionManager promotionManager,
            IStatusMessageService statusMessageService)
        {
            _promotionManager = promotionManager;
            _statusMessageService = statusMessageService;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            AnalyticsManager.SendEvent("Promotion Hand Input Page Show");
        }

        /// <summary>
        /// Only Enter submits; every other key is ignored.
        /// </summary>
        public void PromotionTbKeyUp(VirtualKey key, string numer)
        {
            if (key == VirtualKey.Enter)
            {
                StartPromotionRegistration(numer);
            }
        }

        public void StartPromotionRegistration(string promotionNumber)
        {
            // Unlike the scanner path, the text is passed unchanged, with no marker check and no
            // removal of non-digits.
            if (!_promotionManager.TrySetPromotionId(promotionNumber))
            {
                SendHandInputEvent(false);
                _statusMessageService.SetDataToShow(LocalizeStrings.Get("Номер промоутера должен содержать от 6 до 10 цифр"));
                // Returning here keeps the user on this page to correct the number.
                return;
            }
            
            SendHandInputEvent(true);
            NavigationService.NavigateToMenuViewModel(-1);
        }

        private void SendHandInputEvent(bool inputResult)
        {
            AnalyticsManager
                .WithParam("Hand Input Result", inputResult)
                .SendEvent("Promotion Hand Input");
        }
    }
}
