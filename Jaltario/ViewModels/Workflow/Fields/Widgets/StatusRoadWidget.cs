using System.Collections.Generic;
using System.Linq;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    /// <summary>
    /// Этап в "дороге статусов" заявки
    /// </summary>
    public class StatusRoadItem
    {
        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Этап пройден (этапы до текущего)
        /// </summary>
        public bool IsDone { get; set; }

        public bool IsCurrent { get; set; }
    }

    /// <summary>
    /// Путь заявки по этапам: каждое поле - этап (заголовок и описание). Текущий этап - номер из
    /// свойства current (с нуля), иначе последний этап, у которого есть значение.
    /// </summary>
    public class StatusRoadWidget : WidgetBase
    {
        public override string DataTemplateKey => "StatusRoadWidgetTemplate";

        public List<StatusRoadItem> Items { get; private set; }

        protected override bool TrySetWidgetInternal(Widget widget)
        {
            var fields = widget.Fields?.Where(f => f != null).ToList();
            if (fields == null || fields.Count == 0)
                return false;

            int current;
            string currentText;
            if (widget.Properties == null || !widget.Properties.TryGetString("current", out currentText) || !int.TryParse(currentText, out current))
            {
                current = fields.FindLastIndex(f => !string.IsNullOrEmpty(f.Value));
            }

            Items = fields.Select((f, i) => new StatusRoadItem
            {
                Title = f.Title,
                Description = f.Value ?? f.Description,
                IsDone = i < current,
                IsCurrent = i == current
            }).ToList();
            return true;
        }
    }
}
