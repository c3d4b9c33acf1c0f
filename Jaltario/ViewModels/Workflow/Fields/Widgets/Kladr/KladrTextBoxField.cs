/*
 * A Kladr text box with a placeholder that stays hidden and ignores value and visibility changes
 * until TrySetFieldInternal binds it to a workflow field, after which it behaves as an ordinary
 * text field.
 */
using Jaltario.Workflow;
using Jaltario.ViewModels.Workflow.Fields.Primitives;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Kladr
{
    public class KladrTextBoxField
        : TextPrimitiveField, IKladrBoxField
    {
        private string _placeholder;

        public string Placeholder
        {
            get
            {
                return _placeholder;
            }
            set
            {
                // An ordinal comparison, so only a real change of characters raises a
                // notification.
                if (string.Equals(_placeholder, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _placeholder = value;
                NotifyOfPropertyChange(nameof(Placeholder));
            }
        }

        private bool _isEmpty = true;

        public bool IsEmpty
        {
            get
            {
                return _isEmpty;
            }
            private set
            {
                if (_isEmpty == value)
                {
                    return;
                }

                _isEmpty = value;
                NotifyOfPropertyChange(nameof(IsEmpty));
            }
        }

        public KladrTextBoxField(FieldValueContainer fieldValues)
            : base(fieldValues)
        {
            IsVisibility = false;
        }

        protected override void SetValue(string value)
        {
            if (IsEmpty)
            {
                return;
            }

            base.SetValue(value);
        }

        public void SetIsVisibility(bool value)
        {
            if (IsEmpty)
            {
                return;
            }

            IsVisibility = value;
        }

        /// <summary>
        /// Clears the placeholder and the text; on an unbound field SetValue drops the text change,
        /// so only the placeholder is cleared.
        /// </summary>
        public void Deactivate()
        {
            Placeholder = "";
            Value = "";
        }

        protected override bool TrySetFieldInternal(Field field)
        {
            // Must come before the Value assignment, otherwise SetValue would discard the incoming
            // value.
            IsEmpty = false;

            Value = field.Value;
            return true;
        }
    }
}
