/*
 * Moves the page up when the on-screen keyboard would cover the promo code box. On load, it
 * subscribes to the current view's keyboard Showing and Hiding events. Showing measures how far
 * the box's bottom reaches past the keyboard's top edge and shifts the page up by that amount plus
 * a margin. Hiding resets the shift.
 */
using Jaltario.Common;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using WinRTXamlToolkit.Controls.Extensions;

namespace Jaltario.Pages.Payments.DepositOpening
{
    public sealed partial class PromoActivationPage
    {
        /// <summary>
        /// Gap kept between the box and the keyboard.
        /// </summary>
        private const double FreeSpace = 6;
        private double _offSet;

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var inputPaneShowing = InputPane.GetForCurrentView();
            inputPaneShowing.Showing += ShowingHandler;

            var inputPaneHiding = InputPane.GetForCurrentView();
            inputPaneHiding.Hiding += HidingHandler;
        }

        private void HidingHandler(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            var transform = new TranslateTransform
                {
                    Y = 0
                };
            RenderTransform = transform;
            args.EnsuredFocusedElementInView = false;
        }

        private void ShowingHandler(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            var position = PromoCodeTextBox.GetBoundingRect(null);
            // Positive when the keyboard covers the box. For example, a bottom of 500 and a
            // keyboard top of 450 give 50, so the page shifts by -56.
            _offSet = position.Bottom - args.OccludedRect.Y;

            // For example, a bottom of 440 against 450 gives -10, which leaves more than
            // FreeSpace, so nothing moves.
            if (_offSet < -FreeSpace)
            {
                return;
            }

            // Marks the focused element as already handled, so the system does not reposition the
            // view itself.
            args.EnsuredFocusedElementInView = true;
            var transform = new TranslateTransform
            {
                Y = -(_offSet + FreeSpace)
            };
            RenderTransform = transform;
        }
    }
}
