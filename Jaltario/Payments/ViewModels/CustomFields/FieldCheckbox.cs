/*
 * Visible checkbox field with a fixed label set at construction. IsChecked raises a property
 * notification only when the state actually changes.
 */
using Jaltario.Common.Utils;

namespace Jaltario.Payments.ViewModels.CustomFields
{
    public class FieldCheckbox : FieldViewModel
    {
        private bool _isChecked;

        /// <summary>
        /// Text is get-only, so the label cannot change after construction.
        /// </summary>
        public FieldCheckbox(string text)
        {
            Visible = true;
            Text = text;
        }

        /// <summary>
        /// Текст. отображается рядом с чекбоксом
        /// </summary>
        public string Text { get; }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value) return;
                _isChecked = value;
                NotifyOfPropertyChange("IsChecked");
            }
        }
    }
}
