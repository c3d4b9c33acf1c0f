/*
 * Binds a workflow field to the date template. Value storage, validation and setup are all
 * inherited unchanged from PrimitiveFieldBase.
 */
namespace Jaltario.ViewModels.Workflow.Fields.Primitives
{
    public class DatePrimitiveField : PrimitiveFieldBase
    {
        #region Properties
        public override string DataTemplateKey
        {
            get
            {
                return "DatePrimitiveFieldTemplate";
            }
        }
        #endregion
        #region Constructor
        public DatePrimitiveField(FieldValueContainer fieldValues) : base(fieldValues)
        {
        }
        #endregion
    }
}
