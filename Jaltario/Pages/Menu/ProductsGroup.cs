/*
 * Abstract base for product groups that is always enabled. Selecting an IProduct sends an
 * analytics event and navigates to product details, passing the product type's name. Other items
 * are passed to the base group.
 */
using Jaltario.Common.Extensions;
using Jaltario.Common.Models;
using Jaltario.GeneralGroups;
using Jaltario.ViewModels.Products;

namespace Jaltario.Pages.Menu
{
    public abstract class ProductsGroup : MultiElementGroup
    {
        /// <summary>
        /// Subclasses can read this flag to skip a reload; Clean resets it so the next load fetches
        /// again.
        /// </summary>
        protected bool _isLoaded;

        public override bool IsEnabled
        {
            get { return true; }
        }

        protected override void SelectItemInternal(object item)
        {
            var product = item as IProduct;
            if (product != null)
            {
                AnalyticsManager.SendEvent(string.Format("Main {0} Click", product.ProductType.ToAnalyticsString()));
                NavigationService.NavigateToViewModel<ProductDetailsViewModel>(product, product.ProductType.ToString());
            }
            else
            {
                base.SelectItemInternal(item);
            }
        }

        public override void Clean(Core.Interfaces.CleaningState state)
        {
            _isLoaded = false;
            base.Clean(state);
        }
    }
}
