/*
 * Extends DatePicker so its flyout button shows the date formatted with DateFormat. The button is
 * found when the template is applied. Its text is rewritten on template apply, on format change
 * and on date change. A layout update also rewrites it whenever the button's content differs from
 * the stored string. ChangeButtonContent is the virtual hook that derived pickers override to
 * choose their own text.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Components.Controls
{
    public class DatePickerAdvanced : DatePicker
    {
        public static readonly DependencyProperty DateFormatProperty =
            DependencyProperty.Register(
                "DateFormat",
                typeof(string),
                typeof(DatePickerAdvanced),
                new PropertyMetadata(null, OnDateFormatChanged)
            );

        private Button _flyoutButton;
        private string _formatedDateString;

        public DatePickerAdvanced()
        {
            // Makes the control look for a default style keyed on this type rather than on
            // DatePicker.
            DefaultStyleKey = typeof(DatePickerAdvanced);
            DateChanged += OnDateChanged;
        }

        private static void OnDateFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((DatePickerAdvanced)d).OnDateFormatChanged();
        }

        private void OnDateFormatChanged()
        {
            ChangeButtonContent(Date);
        }

        public string DateFormat
        {
            get { return (string)GetValue(DateFormatProperty); }
            set { SetValue(DateFormatProperty, value); }
        }

        protected string ButtonContent
        {
            get { return _formatedDateString; }
            // Before the template supplies the button, the value is dropped and nothing is stored.
            set
            {
                if (_flyoutButton == null)
                    return;
                _formatedDateString = value;
                _flyoutButton.Content = _formatedDateString;
            }
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _flyoutButton = this.FindChild<Button>("FlyoutButton");
            _flyoutButton.LayoutUpdated += FlyoutButtonLayoutUpdated;

            ChangeButtonContent(Date);
        }

        /// <summary>
        /// Runs on every layout pass and rewrites the text only when the button shows something
        /// other than the stored string.
        /// </summary>
        private void FlyoutButtonLayoutUpdated(object sender, object e)
        {
            if (_flyoutButton.Content as string != _formatedDateString)
                ChangeButtonContent(Date);
        }

        private void OnDateChanged(object sender, DatePickerValueChangedEventArgs e)
        {
            ChangeButtonContent(e.NewDate);
        }

        protected virtual void ChangeButtonContent(DateTimeOffset date)
        {
            // With no format set, the button keeps the base picker's content.
            if (string.IsNullOrEmpty(DateFormat))
                return;
            // Date drops the time of day, and ToString formats with the current culture.
            ButtonContent = date.Date.ToString(DateFormat);
        }
    }
}
