/*
 * Picks a display template from the content's runtime type each time Content changes.
 */
using Jaltario.Map;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages.Partners.Controls
{
    public class PartnersListTemplateSelector : ContentControl
    {
        public DataTemplate Separator { get; set; }
        public DataTemplate Item { get; set; }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            // The is check also matches subclasses of PartnerOffice.
            if (newContent is PartnerOffice)
            {
                this.ContentTemplate = this.Item;
            }
            else
            {
                // Any other content, null included, gets the Separator template.
                this.ContentTemplate = this.Separator;
            }
        }
    }
}
