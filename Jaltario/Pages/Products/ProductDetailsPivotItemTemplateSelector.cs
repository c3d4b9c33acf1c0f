/*
 * ContentControl whose ContentTemplate is chosen by its Type dependency property, not by its
 * content. Both the property-changed callback and OnApplyTemplate feed the current Type into one
 * switch that maps Details, Operations and Debt to the matching template property.
 */
using Jaltario.Common.Models;
using Jaltario.ViewModels.Products;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages.Products
{
    public class ProductDetailsPivotItemTemplateSelector : ContentControl
    {
        /// <summary>
        /// The default is Details. The callback only fires when the value actually changes, so a
        /// control left at the default gets its template only from OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty TypeProperty =
            DependencyProperty.Register("Type", typeof (ProductDetailsPivotItemType),
                typeof (ProductDetailsPivotItemTemplateSelector),
                new PropertyMetadata(ProductDetailsPivotItemType.Details, OnTypeChanged));

        public DataTemplate DetailsTemplate { get; set; }

        public DataTemplate OperationsTemplate { get; set; }

        public DataTemplate DebtTemplate { get; set; }

        public ProductDetailsPivotItemType Type
        {
            get { return (ProductDetailsPivotItemType) GetValue(TypeProperty); }
            set { SetValue(TypeProperty, value); }
        }

        /// <summary>
        /// If Type was set before the template properties were assigned, the callback picked a
        /// still-null template. Re-running the switch here uses the templates assigned by then and
        /// also covers the default Details value.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            OnTypeChanged(Type);
        }

        /// <summary>
        /// Only calls the base method, so changing the content never changes the template.
        /// </summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
        }

        /// <summary>
        /// The cast is valid because TypeProperty is registered only on this class.
        /// </summary>
        private static void OnTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((ProductDetailsPivotItemTemplateSelector) d).OnTypeChanged((ProductDetailsPivotItemType) eventArgs.NewValue);
        }

        private void OnTypeChanged(ProductDetailsPivotItemType newValue)
        {
            // A Type value without a case leaves the current template unchanged.
            switch (newValue)
            {
                case ProductDetailsPivotItemType.Details:
                    ContentTemplate = DetailsTemplate;
                    break;
                case ProductDetailsPivotItemType.Operations:
                    ContentTemplate = OperationsTemplate;
                    break;
                    case ProductDetailsPivotItemType.Debt:
                    ContentTemplate = DebtTemplate;
                    break;
            }
        }
    }
}
