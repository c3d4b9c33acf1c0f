/*
 * Extends the text pop-up widget: after the base setup accepts the widget, it copies the widget's
 * optional image property onto the pop-up's ImageUrl. The view template is chosen through
 * DataTemplateKey.
 */
using Jaltario.Common.Utils;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    /// <summary>
    /// Всплывающее окно с картинкой и текстом; адрес картинки - свойство виджета image
    /// </summary>
    public class PopUpPicTextMessageWidget : PopUpTextMessageWidget
    {
        public override string DataTemplateKey => "PopUpPicTextMessageWidgetTemplate";

        public PopUpPicTextMessageWidget(PopUpPicTextMessageViewModel popUp)
            : base(popUp)
        {
        }

        protected override bool TrySetWidgetInternal(Widget widget)
        {
            if (!base.TrySetWidgetInternal(widget))
                return false;

            string image;
            // Without an image property the pop-up keeps its current ImageUrl. The cast expects
            // PopUp to be the view model given to the constructor, the only type it accepts.
            if (widget.Properties != null && widget.Properties.TryGetString("image", out image))
            {
                ((PopUpPicTextMessageViewModel)PopUp).ImageUrl = image;
            }

            return true;
        }
    }
}
