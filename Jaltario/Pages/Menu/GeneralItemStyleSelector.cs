/*
 * Chooses the container style for general-list entries and, while doing so, fills each
 * ListViewItem with its data template and content. The template is looked up by the entry's
 * TemplateKey, first in the selector's own Templates dictionary and then in the application
 * resources. Non-clickable entries get NotClickedItemStyle, and every other type gets
 * ClickedItemStyle. Items that are not list entries, or that are not hosted in a ListViewItem,
 * fall back to the base style.
 */
using Jaltario.GeneralGroups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages.Menu
{
    public class GeneralItemStyleSelector : StyleSelector
    {
        public Style NotClickedItemStyle { get; set; }
        public Style ClickedItemStyle { get; set; }

        public ResourceDictionary Templates { get; set; }

        protected override Style SelectStyleCore(object item, DependencyObject container)
        {
            var product = item as IGeneralListItem;
            if (product == null)
            {
                return base.SelectStyleCore(item, container);
            }

            var contentPresenter = container as ListViewItem;
            if (contentPresenter == null)
            {
                return base.SelectStyleCore(item, container);
            }

            contentPresenter.ContentTemplate = GetTemplate(product.TemplateKey);
            // The content is set to the item itself, so the chosen template binds directly to the
            // list entry.
            contentPresenter.Content = item;

            return product.Type == GeneralListItemType.NotClickable ? NotClickedItemStyle : ClickedItemStyle;
        }

        private DataTemplate GetTemplate(string key)
        {
            object template;

            // Templates must be assigned before any item is styled, because the lookup is made on
            // it directly.
            if (Templates.TryGetValue(key, out template))
            {
                // If the key is found here but the value is not a DataTemplate, the result is
                // null, and application resources are not consulted.
                return template as DataTemplate;
            }

            var app = Application.Current;
            if (app.Resources.TryGetValue(key, out template))
            {
                return template as DataTemplate;
            }

            // A key missing from both dictionaries leaves the container with no content template.
            return null;
        }
    }
}
