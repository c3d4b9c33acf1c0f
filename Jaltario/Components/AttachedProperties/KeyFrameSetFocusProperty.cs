/*
 * Defines an attached property that moves keyboard focus programmatically to the Control assigned
 * to it, through both its setter and its change callback.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

namespace Jaltario.Components.AttachedProperties
{
    public static class KeyFrameSetFocusProperty
    {
        public static readonly DependencyProperty FocusTargetProperty =
            DependencyProperty.RegisterAttached("FocusTarget", typeof(Control), typeof (KeyFrameSetFocusProperty),
                PropertyMetadata.Create(default(Control), FocusTargetCallback));

        private static void FocusTargetCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = (Control) e.NewValue;
            // A null new value, as when the property is cleared, is skipped by the
            // null-conditional call.
            control?.Focus(FocusState.Programmatic);
        }

        public static Control GetFocusTarget(DependencyObject obj)
        {
            return (Control) obj.GetValue(FocusTargetProperty);
        }

        public static void SetFocusTarget(DependencyObject d, Control value)
        {
            // Focus is requested here as well as in the callback because the callback runs only
            // when the value changes, so setting the same control twice still refocuses it; a
            // value set directly through SetValue goes only through the callback.
            value.Focus(FocusState.Programmatic);
            d.SetValue(FocusTargetProperty, value);
        }
    }
}
