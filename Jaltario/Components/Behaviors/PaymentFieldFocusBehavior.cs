/*
 * Copies a TextBox's keyboard focus into the IsFocus flag of its data context when that context is
 * a FieldViewModel; with any other context the focus events change nothing.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using WinRTXamlToolkit.Interactivity;
using Jaltario.Payments.ViewModels;


namespace Jaltario.Components.Behaviors
{
    public class PaymentFieldFocusBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            // The handlers read DataContext at each event, so a data context swapped after
            // attaching is still the one updated.
            this.AssociatedObject.GotFocus += OnGotFocus;
            this.AssociatedObject.LostFocus += OnLostFocus;
        }

        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            var viewModel = this.AssociatedObject.DataContext as Payments.ViewModels.FieldViewModel;
            if (viewModel != null) viewModel.IsFocus = true;
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            var viewModel = this.AssociatedObject.DataContext as Payments.ViewModels.FieldViewModel;
            if (viewModel != null) viewModel.IsFocus = false;
        }
    }
}
