/*
 * Builds a progress-bar widget whose Title is the value of the workflow widget's first field; a
 * widget whose Fields is null or empty is rejected with false.
 */
using System.Linq;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Gov
{
    public class CustomProgressbarWidget : WidgetBase
    {
        public override string DataTemplateKey => "CustomProgressbarWidgetTemplate";

        protected override bool TrySetWidgetInternal(Jaltario.Workflow.Widget widget)
        {
            var field = widget.Fields?.FirstOrDefault();

            if (field == null)
            {
                return false;
            }

            Title = field.Value;

            return true;
        }
    }
}
