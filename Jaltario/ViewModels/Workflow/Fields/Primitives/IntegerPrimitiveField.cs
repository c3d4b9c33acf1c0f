/*
 * Binds a workflow integer field to its template. Storing, validating and setting up the value are
 * inherited unchanged from PrimitiveFieldBase.
 */
namespace Jaltario.ViewModels.Workflow.Fields.Primitives
{
    public class IntegerPrimitiveField : PrimitiveFieldBase
    {

        #region Properties
        public override string DataTemplateKey
        {
            get
            {
                return "IntegerPrimitiveFieldTemplate";
            }
        }
        #endregion
        #region Constructor
        public IntegerPrimitiveField(FieldValueContainer fieldValues) : base(fieldValues)
        {
        }
        #endregion
    }
}
