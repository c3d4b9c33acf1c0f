/*
 * Defines an attached property that scrolls the ScrollViewer assigned to it down to its bottom.
 * The property is typed as Control, but any value that is not a ScrollViewer is stored and
 * otherwise ignored.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;

namespace Jaltario.Components.AttachedProperties
{
    public static class KeyFrameScrollToBottom
    {
        public static readonly DependencyProperty ScrollTargetProperty =
            DependencyProperty.RegisterAttached("ScrollTarget", typeof(Control), typeof(KeyFrameScrollToBottom),
                PropertyMetadata.Create(default(Control), ScrollTargetCallBack));

        private static void ScrollTargetCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var scroll = e.NewValue as ScrollViewer;
            if (scroll != null)
            {
                // The arguments are horizontal offset 0, a vertical offset of Double.MaxValue that
                // lies beyond any scrollable extent so the viewer ends at its bottom, and zoom 1.
                // This runs only when the value changes, so assigning the same viewer again does
                // not scroll.
                scroll.ChangeView(0, Double.MaxValue, 1.0f);
            }
        }

        public static Control GetScrollTarget(DependencyObject obj)
        {
            return (Control)obj.GetValue(ScrollTargetProperty);
        }

        public static void SetScrollTarget(DependencyObject d, Control value)
        {
            d.SetValue(ScrollTargetProperty, value);
        }
    }
}
