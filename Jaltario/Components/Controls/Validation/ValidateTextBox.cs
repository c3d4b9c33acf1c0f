/*
 * A TextBox that shows the first validation error reported by an IInfoDataValidation source for
 * the property its Text is bound to. OnApplyTemplate reads that binding path and looks up the
 * "ValidationText" TextBlock in the template. After that, the source's DataValidationChanged event
 * re-queries the error whenever the changed name matches the path. The message is stored in
 * ValidationText, whose change callback copies it into the TextBlock, and the control switches to
 * the "Valid" or "Invalid" visual state.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Jaltario.Core.Validation.Manager;

namespace Jaltario.Components.Controls.Validation
{
    public class ValidateTextBox : TextBox
    {
        #region Public properties

        public static readonly DependencyProperty ValidationTextProperty = DependencyProperty.Register(
            "ValidationText", typeof(string), typeof(ValidateTextBox), new PropertyMetadata(null, OnValidationTextChanged));

        public string ValidationText
        {
            get { return (string)GetValue(ValidationTextProperty); }
            set { SetValue(ValidationTextProperty, value); }
        }

        /// <summary>
        /// Until OnApplyTemplate has found the template part, _validationText is null and the new
        /// value is only kept in the property.
        /// </summary>
        private static void OnValidationTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValidateTextBox self = d as ValidateTextBox;
            string validationText = e.NewValue as string;
            if (self?._validationText != null)
            {
                self._validationText.Text = validationText ?? String.Empty;
            }
        }

        public static readonly DependencyProperty InfoValidationProperty = DependencyProperty.Register(
            "InfoValidation", typeof(IInfoDataValidation), typeof(ValidateTextBox), new PropertyMetadata(null, OnInfoValidationChanged));

        public IInfoDataValidation InfoValidation
        {
            get
            {
                return (IInfoDataValidation) GetValue(InfoValidationProperty);
            }
            set { SetValue(InfoValidationProperty, value); }
        }

        /// <summary>
        /// Moves the event subscription from the old source to the new one so the control listens
        /// to at most the current source, then refreshes. When the new source is null, the refresh
        /// returns early and the old message stays.
        /// </summary>
        private static void OnInfoValidationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ValidateTextBox self = d as ValidateTextBox;
            IInfoDataValidation newInfoValidation = e.NewValue as IInfoDataValidation;
            IInfoDataValidation oldInfoValidation = e.OldValue as IInfoDataValidation;

            if (self == null)
            {
                return;
            }
            if (oldInfoValidation != null)
            {
                oldInfoValidation.DataValidationChanged -= self.OnDataValidationChanged;
            }
            if (newInfoValidation != null)
            {
                newInfoValidation.DataValidationChanged += self.OnDataValidationChanged; 
            }
            self.UpdateValidationText();
        }

        #endregion

        private TextBlock _validationText;
        private bool _isFocus;
        /// <summary>
        /// Binding path of Text, set in OnApplyTemplate. It stays null before the template is
        /// applied and is empty without a binding; either way no error is ever looked up.
        /// </summary>
        private string _propertyName;

        #region Public methods

        public void UpdateValidationText()
        {
            UpdateValidationText(InfoValidation, _propertyName, _isFocus);
        }

        private void ValidateTextBox_Unloaded(object sender, RoutedEventArgs e)
        {
            if (InfoValidation != null)
            {
                InfoValidation.DataValidationChanged -= OnDataValidationChanged;
            }
        }

        private void OnGotFocus(object sender, RoutedEventArgs e)
        {
            _isFocus = false;
            UpdateValidationText();
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            _isFocus = true;
            UpdateValidationText();
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            GetBindingExpression(TextProperty)?.UpdateSource();
        }

        #endregion

        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // This must run before UpdateValidationText, which does nothing while the name is null
            // or empty.
            _propertyName = GetPropertyName();

            _validationText = GetTemplateChild("ValidationText") as TextBlock;

            UpdateValidationText();
        }

        protected virtual string GetPropertyName()
        {
            BindingExpression bindExpression = GetBindingExpression(TextBox.TextProperty);
            if (bindExpression != null)
            {
                // This is the path exactly as written, so Path=User.Name yields "User.Name", and
                // event names must match that whole string.
                return bindExpression.ParentBinding.Path.Path;
            }
            return String.Empty;
        }

        protected virtual void UpdateValidationText(IInfoDataValidation infoValidation, string propertyName, bool isFocus)
        {
            // Returning here leaves ValidationText and the visual state as they were.
            if(infoValidation == null || String.IsNullOrEmpty(propertyName)) return;
            
            // A null or empty result counts as valid and clears the message.
            string result = infoValidation.GetFirstError(propertyName, isFocus);
            ValidationText = result ?? String.Empty;
            // The template is expected to define "Valid" and "Invalid" states; the true argument
            // plays their transitions.
            VisualStateManager.GoToState(this, String.IsNullOrEmpty(result) ? "Valid" : "Invalid", true);
        }

        private void OnDataValidationChanged(string propertyName, IInfoDataValidation infoValidation)
        {
            // This is an exact string comparison, so changes to any other property are ignored.
            if(propertyName != _propertyName) return;
            UpdateValidationText();
        }
    }
}
