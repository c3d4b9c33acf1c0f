/*
 * Forwards attached Minimum and Maximum integers onto a Slider's own range: a change to the
 * attached value fires a callback that calls the static setter, which writes Slider.Minimum or
 * Slider.Maximum and ignores any other element.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Utils
{
    public class SliderProperties : DependencyObject
    {
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.RegisterAttached("Minimum",
            typeof(int),
            typeof(SliderProperties),
            PropertyMetadata.Create(0, MinimumPropertyCallback));

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.RegisterAttached("Maximum",
            typeof(int),
            typeof(SliderProperties),
            PropertyMetadata.Create(0, MaximumPropertyCallback));

        /// <summary>
        /// Fires only when the stored value changes, for example a binding moving it from 0 to 10,
        /// which then sets slider.Minimum to 10; a first value of 0 equals the default and does not
        /// fire.
        /// </summary>
        private static void MinimumPropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SetMinimum(d, (int)e.NewValue);
        }

        public static int GetMinimum(DependencyObject obj)
        {
            return (int)obj.GetValue(MinimumProperty);
        }

        /// <summary>
        /// Writes only the Slider, not the attached value, so GetMinimum still returns the last
        /// value stored through the property system.
        /// </summary>
        public static void SetMinimum(DependencyObject obj, int value)
        {
            var slider = obj as Slider;
            if (slider != null)
            {
                slider.Minimum = value;
            }
        }

        private static void MaximumPropertyCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SetMaximum(d, (int)e.NewValue);
        }

        public static int GetMaximum(DependencyObject obj)
        {
            return (int)obj.GetValue(MaximumProperty);
        }

        public static void SetMaximum(DependencyObject obj, int value)
        {
            var slider = obj as Slider;
            if (slider != null)
            {
                slider.Maximum = value;
            }
        }
    }
}
