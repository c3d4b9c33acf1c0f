/*
 * Shows a system notification from a workflow widget, taking the title and text from its first
 * field.
 */
using System.Linq;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    /// <summary>
    /// Системное уведомление на экране сценария: заголовок и текст первого поля
    /// </summary>
    public class SysNotificationWidget : WidgetBase
    {
        public override string DataTemplateKey => "SysNotificationWidgetTemplate";

        protected override bool TrySetWidgetInternal(Widget widget)
        {
            var field = widget.Fields?.FirstOrDefault();
            // A widget with no fields, or with an empty first value, is rejected. An empty field
            // title keeps the previous Title.
            if (field == null || string.IsNullOrEmpty(field.Value))
                return false;

            if (!string.IsNullOrEmpty(field.Title))
                Title = field.Title;
            Description = field.Value;
            return true;
        }
    }
}
