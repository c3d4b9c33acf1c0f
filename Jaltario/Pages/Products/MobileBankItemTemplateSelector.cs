/*
 * Picks the content template from the runtime type of new content: a Card gets CardTemplate, a
 * PhoneNumberItem gets PhoneTemplate and a string gets FooterTemplate.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Jaltario.Common.Models;
using Jaltario.MobileBank;

namespace Jaltario.Pages.Products
{
    public class MobileBankItemTemplateSelector : ContentControl
    {
        public DataTemplate CardTemplate { get; set; }

        public DataTemplate PhoneTemplate { get; set; }

        public DataTemplate FooterTemplate { get; set; }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            // Content of any other type, or null, keeps whatever template was set before.
            if (newContent is Card)
            {
                this.ContentTemplate = CardTemplate;
            }

            if (newContent is PhoneNumberItem)
            {
                this.ContentTemplate = PhoneTemplate;
            }

            if (newContent is string)
            {
                this.ContentTemplate = FooterTemplate;
            }
        }
    }
}
