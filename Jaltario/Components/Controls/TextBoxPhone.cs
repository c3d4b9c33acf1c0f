/*
 * Phone-number text box whose template is expected to contain a button named "ContactBook". A
 * click on that button is reported through the OpenContactBook event so the owner can open a
 * contact picker.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Jaltario.Components.Behaviors;

namespace Jaltario.Components.Controls
{
    /// <summary>
    /// Телефонный textbox
    /// </summary>
    public class TextBoxPhone : TextBox
    {
        #region attached properties

        public static readonly DependencyProperty ShowContactBookProperty =
            DependencyProperty.Register("ShowContactBook", typeof(bool), typeof(TextBoxPhone),
            new PropertyMetadata(false, OnShowContactBookChanged));

        public bool ShowContactBook
        {
            get { return (bool)GetValue(ShowContactBookProperty); }
            set { SetValue(ShowContactBookProperty, value); }
        }

        private static void OnShowContactBookChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((TextBoxPhone)d).OnShowContactBookChanged((bool)eventArgs.NewValue);
        }

        private void OnShowContactBookChanged(bool newValue)
        {
        }

        #endregion attached properties

        private static void MaskedBehaviorOriginalTextChanged(object sender, string newText)
        {
            var maskedBehavior = sender as TextBoxInputMaskExBehavior;
            if (maskedBehavior == null)
            {
                return;
            }

            if (newText.StartsWith("89") || newText.StartsWith("79"))
            {
                maskedBehavior.SetText(newText.Remove(0, 1));
            }
        }

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The button is found by name once the template is applied. Its click is forwarded
            // through the OpenContactBook event.
            _contactBookButton = this.FindChild<Button>("ContactBook");
            _contactBookButton.Click += ContactBookClick;
        }

        private Button _contactBookButton;

        public event EventHandler<EventArgs> OpenContactBook;

        private void ContactBookClick(object sender, RoutedEventArgs e)
        {
            // Raised with the text box as sender and empty arguments, and only when a handler is
            // attached.
            OpenContactBook?.Invoke(this, EventArgs.Empty);
        }
    }
}
