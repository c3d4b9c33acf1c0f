/*
 * Adds an attached Date property that keeps a DatePicker's date and a bindable value in step in
 * both directions: a change to the property pushes the date into the picker, and a date picked by
 * the user is written back into the property.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Utils
{
    public static class DatePickerProperties
    {
        /// <summary>
        /// The default is a zero DateTimeOffset; assigning that same value first raises no change,
        /// so the picker is not hooked until a different date arrives.
        /// </summary>
        public static readonly DependencyProperty DateProperty = DependencyProperty.RegisterAttached(
            "Date", typeof(DateTimeOffset), typeof(DatePickerProperties),
            PropertyMetadata.Create(new DateTimeOffset(), DateChangedCallback));

        private static void DateChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = d as DatePicker;
            if (picker != null)
            {
                // Removing before adding leaves at most one subscription from this class per
                // picker, however often the property changes. The handler is hooked only after the
                // first change, so picks made before that are not copied back.
                picker.DateChanged -= DatePicker_DateChanged;
                picker.DateChanged += DatePicker_DateChanged;
            }
            if (picker != null) picker.Date = (DateTimeOffset) e.NewValue;
        }

        private static void DatePicker_DateChanged(object sender, DatePickerValueChangedEventArgs e)
        {
            var picker = sender as DatePicker;
            // Stores the date the picker now shows in the attached property, which is how a user's
            // pick reaches whatever reads the property.
            if (picker != null) picker.SetValue(DateProperty, e.NewDate);
        }

        public static DateTimeOffset GetDate(DependencyObject obj)
        {
            return (DateTimeOffset)obj.GetValue(DateProperty);
        }

        public static void SetDate(DependencyObject d, DateTimeOffset value)
        {
            d.SetValue(DateProperty, value);
        }
    }
}
