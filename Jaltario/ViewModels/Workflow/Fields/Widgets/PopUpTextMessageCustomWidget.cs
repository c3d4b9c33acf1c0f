/*
 * Builds on the text pop-up widget. Once the base has accepted the widget, it takes the link text
 * and the pop-up's button text from the widget properties. Missing or empty values keep what the
 * base set, or the pop-up's localized default button text.
 */
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    /// <summary>
    /// Всплывающее окно с текстом, у которого текст ссылки и кнопки окна заданы свойствами виджета
    /// (linkTitle, buttonTitle)
    /// </summary>
    public class PopUpTextMessageCustomWidget : PopUpTextMessageWidget
    {
        public override string DataTemplateKey => "PopUpTextMessageCustomWidgetTemplate";

        public PopUpTextMessageCustomWidget(PopUpTextMessageViewModel popUp)
            : base(popUp)
        {
        }

        protected override bool TrySetWidgetInternal(Widget widget)
        {
            if (!base.TrySetWidgetInternal(widget))
                return false;

            string linkTitle;
            if (widget.Properties != null && widget.Properties.TryGetString("linkTitle", out linkTitle) && !string.IsNullOrEmpty(linkTitle))
            {
                LinkTitle = linkTitle;
                // The link text also becomes the widget's Title.
                Title = linkTitle;
            }

            string buttonTitle;
            if (widget.Properties != null && widget.Properties.TryGetString("buttonTitle", out buttonTitle) && !string.IsNullOrEmpty(buttonTitle))
            {
                PopUp.ButtonTitle = buttonTitle;
            }

            return true;
        }
    }
}
