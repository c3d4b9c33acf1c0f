/*
 * Builds a message view model from a workflow widget. An optional "type" property selects the icon
 * URL, and the first field supplies the title and description. Setup returns false when the widget
 * has no properties or no fields.
 */
using Jaltario.Common.Utils;
using Jaltario.Workflow;
using System.Linq;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    public class MessageViewWidget : WidgetBase
    {
        #region ImageSource

        private string _imageSource;
        public string ImageSource
        {
            get { return _imageSource; }
            protected set
            {
                // A repeated value (including null to null) raises no change notification.
                if (string.Equals(_imageSource, value))
                    return;

                _imageSource = value;
                NotifyOfPropertyChange(nameof(ImageSource));
            }
        }
        #endregion

        public override string DataTemplateKey
        {
            get { return "MessageViewWidgetTemplate"; }
        }

        protected override bool TrySetWidgetInternal(Widget widget)
        {
            if (widget.Properties is null)
                return false;

            string typeValue;
            // A missing "type" is not a failure and leaves the current icon untouched.
            if (widget.Properties.TryGetString("type", out typeValue))
                ImageSource = ImageUrlHelper.GetMessageViewWidgetIconUrl(typeValue);

            // Only the first field is read. With no fields the method returns false, but the icon
            // may already have changed.
            var fieldModel = widget.Fields?.FirstOrDefault();
            if (fieldModel is null)
                return false;

            Title = fieldModel.Title;
            Description = fieldModel.Value;

            return true;
        }
    }
}
