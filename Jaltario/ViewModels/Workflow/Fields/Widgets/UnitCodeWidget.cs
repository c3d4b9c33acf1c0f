using System.Linq;
using Jaltario.Common.Utils;
using Jaltario.Core.Validation.Manager;
using Jaltario.Core.Validation.ValidateAttributes;
using Jaltario.ViewModels.Workflow.Fields.Primitives;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    /// <summary>
    /// Код подразделения, выдавшего паспорт: текстовое поле в формате 000-000
    /// </summary>
    public class UnitCodeWidget : WidgetBase, IDataValidation
    {
        public const string UnitCodePattern = @"^\d{3}-\d{3}$";

        public IInfoDataValidation InfoValidation => TextField.InfoValidation;

        public TextPrimitiveField TextField { get; }

        public override string DataTemplateKey => "UnitCodeWidgetTemplate";

        public UnitCodeWidget(TextPrimitiveField field)
        {
            TextField = field;
        }

        /// <summary>
        /// The widget carries one input field; it is rejected when the text field cannot take it.
        /// </summary>
        protected override bool TrySetWidgetInternal(Widget widget)
        {
            var field = widget.Fields?.FirstOrDefault();
            if (field == null || !TextField.TrySetField(field))
            {
                return false;
            }

            // As for SNILS, the empty check runs before the format check.
            TextField.AddValidationRule(new StringNotNullValidateAttribute { MessageError = LocalizeStrings.Get("Необходимо ввести код подразделения"), Priority = -2 });
            TextField.AddValidationRule(new PatternValidateAttribute { Pattern = UnitCodePattern, MessageError = LocalizeStrings.Get("Некорректный код подразделения"), Priority = -1 });

            return true;
        }
    }
}
