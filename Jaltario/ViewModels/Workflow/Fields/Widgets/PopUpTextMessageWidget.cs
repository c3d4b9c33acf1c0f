using System.Linq;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    /// <summary>
    /// Ссылка на экране сценария, открывающая всплывающее окно с текстом. Текст ссылки - заголовок
    /// поля, заголовок и текст окна - заголовок и значение поля.
    /// </summary>
    public class PopUpTextMessageWidget : WidgetBase
    {
        protected readonly IWindowManager WindowManager;

        public override string DataTemplateKey => "PopUpTextMessageWidgetTemplate";

        public PopUpTextMessageWidget(PopUpTextMessageViewModel popUp)
        {
            PopUp = popUp;
            WindowManager = IoC.Get<IWindowManager>();
        }

        /// <summary>
        /// Окно, которое открывает ссылка
        /// </summary>
        public PopUpTextMessageViewModel PopUp { get; }

        /// <summary>
        /// Текст ссылки
        /// </summary>
        public string LinkTitle { get; protected set; }

        protected override bool TrySetWidgetInternal(Widget widget)
        {
            var field = widget.Fields?.FirstOrDefault();
            if (field == null || string.IsNullOrEmpty(field.Value))
                return false;

            LinkTitle = string.IsNullOrEmpty(field.Title) ? widget.Title : field.Title;
            PopUp.Title = widget.Title ?? field.Title;
            PopUp.Text = field.Value;
            Title = LinkTitle;
            return true;
        }

        public async void ShowPopUp()
        {
            OnSendEventAnalytic("PopUp Click");
            await WindowManager.ShowViewModelAsync(PopUp);
        }
    }
}
