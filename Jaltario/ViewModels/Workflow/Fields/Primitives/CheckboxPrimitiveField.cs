/*
 * Presents a workflow field as a checkbox whose state is stored as lowercase "true" or "false"
 * text in the shared field value store. Writing IsChecked goes through Value, and the overridden
 * SetValue parses the stored text back, so the cached flag follows whatever was actually stored.
 */
using Jaltario.Workflow;
using System;
namespace Jaltario.ViewModels.Workflow.Fields.Primitives
{
    public class CheckboxPrimitiveField : PrimitiveFieldBase
    {
        #region Fields
        private bool _isChecked;
        #endregion
        #region Properties
        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                // The flag is not set here. SetValue parses it back, so true is stored as "true"
                // and IsChecked reads true after the round trip.
                Value = value.ToString().ToLower();
            }
        }
        public override string DataTemplateKey
        {
            get
            {
                return "CheckboxPrimitiveFieldTemplate";
            }
        }
        #endregion
        #region Constructor
        public CheckboxPrimitiveField(FieldValueContainer fieldValues) : base(fieldValues)
        {
        }
        #endregion
        #region Methods
        protected override void SetValue(string value)
        {
            base.SetValue(value);
            _isChecked = ParseIsChecked();
            NotifyOfPropertyChange("IsChecked");
        }
        private bool ParseIsChecked()
        {
            bool isChecked;
            // Null or unparsable text, such as "yes", leaves isChecked false.
            bool.TryParse((Value ?? "").ToLower(), out isChecked);
            return isChecked;
        }
        #endregion
    }
}
