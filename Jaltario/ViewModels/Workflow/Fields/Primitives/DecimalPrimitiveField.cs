/*
 * Shows a workflow decimal field in two forms: Value keeps the server-format text in the shared
 * store, and DisplayValue holds that text reformatted for display. Both directions meet in
 * SetValue, which rebuilds the display text after every write.
 */
using Jaltario.Common.Models;
using Jaltario.Workflow;
using Jaltario.Core.Extensions;
namespace Jaltario.ViewModels.Workflow.Fields.Primitives
{
    public class DecimalPrimitiveField : PrimitiveFieldBase
    {
        public string DisplayValue
        {
            get
            {
                return this._displayValue;
            }
            set
            {
                // The input is parsed as display text and written back in server format, and that
                // write in turn triggers SetValue.
                Value = value.ParseDisplay().ToServerString();
            }
        }
        #region Properties
        public override string DataTemplateKey
        {
            get
            {
                return "DecimalPrimitiveFieldTemplate";
            }
        }
        #endregion
        #region Constructor
        public DecimalPrimitiveField(FieldValueContainer fieldValues) : base(fieldValues)
        {
        }
        #endregion
        #region Private Property
        private string _displayValue;
        #endregion
        #region Value
        protected override void SetValue(string value)
        {
            base.SetValue(value);
            this._displayValue = Value.ParseServer().ToDisplayString();
            NotifyOfPropertyChange("DisplayValue");
        }
        #endregion
    }
}
