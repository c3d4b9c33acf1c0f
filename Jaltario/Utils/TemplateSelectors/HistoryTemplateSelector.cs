/*
 * Sets ContentTemplate from the type of the new content each time the content changes. History
 * operations and separators get their own templates; anything else, null included, gets
 * InvisibleTemplate.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Utils.TemplateSelectors
{
    public class HistoryTemplateSelector : ContentControl
    {
        public DataTemplate HistoryOperationTemplate { get; set; }
        public DataTemplate SeparatorTemplate { get; set; }
        public DataTemplate InvisibleTemplate { get; set; }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            // The base handler runs first, then the template is replaced to match the new content.
            base.OnContentChanged(oldContent, newContent);
            if (newContent is Payments.HistoryOperation)
            {
                ContentTemplate = HistoryOperationTemplate;
            }
            else if (newContent is Jaltario.ViewModels.HistoryOperationSeparator)
            {
                ContentTemplate = SeparatorTemplate;
            }
            else
            {
                ContentTemplate = InvisibleTemplate;
            }
        }
    }
}
