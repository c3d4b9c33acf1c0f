/*
 * A Snils input widget that binds the first Snils-typed field of a workflow widget to the wrapped
 * text field and attaches Snils validation rules to it; its validation state is the text field's.
 */
using System.Linq;
using Jaltario.Core.Validation;
using Jaltario.Core.Validation.Manager;
using Jaltario.Core.Validation.ValidateAttributes;
using Jaltario.Interfaces.Api.Advanced;
using Jaltario.ViewModels.Workflow.Fields.Primitives;
using Jaltario.Common.Utils;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    public class SnilsWidget : WidgetBase, IDataValidation
    {
        public IInfoDataValidation InfoValidation => TextField.InfoValidation;

        public TextPrimitiveField TextField { get; }

        public override string DataTemplateKey => "SnilsWidgetTemplate";

        public SnilsWidget(TextPrimitiveField field)
        {
            TextField = field;
        }

        protected override bool TrySetWidgetInternal(Jaltario.Workflow.Widget widget)
        {
            // Fails when Fields is null, when it holds no Snils field, or when the text field
            // rejects the field found.
            var field = widget.Fields?.FirstOrDefault(f => f.Type == FieldType.Snils);
            if (field == null)
            {
                return false;
            }
            
            if (!TextField.TrySetField(field))
            {
                return false;
            }

            // The emptiness rule gets priority -2 and the format rule -1, so the two have distinct
            // priorities; both are added again on each call that reaches this point.
            TextField.AddValidationRule(new SnilsNullValidateAttribute {MessageError = LocalizeStrings.Get("Необходимо ввести СНИЛС"), Priority = -2});
            TextField.AddValidationRule(new SnilsValidateAttribute { MessageError = LocalizeStrings.Get("Некорректный СНИЛС"), Priority = -1 });

            return true;
        }
    }
}
