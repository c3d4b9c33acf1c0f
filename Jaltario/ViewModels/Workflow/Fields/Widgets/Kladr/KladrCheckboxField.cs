/*
 * A checkbox for the Kladr widget that stays hidden and ignores value and visibility changes until
 * a workflow field is assigned to it, so an unconfigured checkbox is never shown.
 */
using Jaltario.Workflow;
using Jaltario.ViewModels.Workflow.Fields.Primitives;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Kladr
{
    public class KladrCheckboxField : CheckboxPrimitiveField
    {
        /// <summary>
        /// True until TrySetFieldInternal runs; nothing here sets it back to true.
        /// </summary>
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

        public KladrCheckboxField(FieldValueContainer fieldValues)
            : base(fieldValues)
        {
            IsVisibility = false;
        }

        protected override bool TrySetFieldInternal(Field field)
        {
            // Cleared before Value is set so the incoming value passes the IsEmpty guard in
            // SetValue.
            IsEmpty = false;

            Value = field.Value;
            return true;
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
    }
}
