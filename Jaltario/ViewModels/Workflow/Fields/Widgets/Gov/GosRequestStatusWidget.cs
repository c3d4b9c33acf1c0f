/*
 * Status widget that always reports the Done state. Its uppercased title and its description come
 * from the first Info-type field, and without such a field, or with no fields at all, the widget
 * is rejected.
 */
using System.Linq;
using Jaltario.Pages.Workflow.Controls;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Gov
{
    public class GosRequestStatusWidget : WidgetBase
    {
        /// <inheritdoc/>
        public StatusWidgetState State => StatusWidgetState.Done;

        /// <inheritdoc/>
        public override string DataTemplateKey => "GosRequestStatusWidgetTemplate";

        /// <inheritdoc/>
        protected override bool TrySetWidgetInternal(Jaltario.Workflow.Widget widget)
        {
            var field = widget.Fields?.FirstOrDefault(s => s.Type == FieldType.Info);
            if (field == null)
                return false;

            Title = field.Title?.ToUpper();
            Description = field.Description;

            return true;
        }
    }
}
