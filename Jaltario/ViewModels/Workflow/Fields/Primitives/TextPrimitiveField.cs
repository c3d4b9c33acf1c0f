/*
 * Plain text field that adds nothing to its base except choosing TextPrimitiveFieldTemplate as its
 * template key.
 */
namespace Jaltario.ViewModels.Workflow.Fields.Primitives
{
    public class TextPrimitiveField : PrimitiveFieldBase
    {
        public override string DataTemplateKey
        {
            get { return "TextPrimitiveFieldTemplate"; }
        }

        public TextPrimitiveField(FieldValueContainer fieldValues) : base(fieldValues)
        {
        }
    }
}
