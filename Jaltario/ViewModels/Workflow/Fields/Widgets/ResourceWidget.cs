using Jaltario.ViewModels.Workflow.Fields.Widgets.Core;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    /// <summary>
    /// Выбор карты или счета списания (виджет resource): то же поле выбора ресурса, что и у
    /// CoreResourceWidget, со своим шаблоном
    /// </summary>
    public class ResourceWidget : CoreResourceWidget
    {
        public override string DataTemplateKey => "ResourceWidgetTemplate";

        public ResourceWidget(ResourceSelectField field)
            : base(field)
        {
        }
    }
}
