/*
 * Presents one ListProduct as a list screen. The Parameter setter stores the value and raises
 * change notifications for the title, total and product list, which all read it again on demand.
 * Tapping a product opens its details screen.
 */
using System.Collections.Generic;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.ViewModels.Products;

namespace Jaltario.ViewModels.Alf
{
    public class ProductsListViewModel : ViewModelBase
    {
        #region Fields

        private ListProduct _parameter;

        #endregion

        #region Properites

        public ListProduct Parameter
        {
            get { return _parameter; }
            set
            {
                // Assigning the same value again returns early, so no notifications are raised.
                if (Equals(_parameter, value))
                {
                    return;
                }

                _parameter = value;

                NotifyOfPropertyChange(() => Title);
                NotifyOfPropertyChange(() => TotalAmount);
                NotifyOfPropertyChange(() => Products);
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        public string Title
        {
            // When there is no parameter or no name, the title falls back to a localized default.
            get { return Parameter?.Name?.ToLower() ?? LocalizeStrings.Get("мои финансы"); }
        }

        public string TotalAmount
        {
            // With no balance, the text still shows the localized label and ": " with nothing
            // after it.
            get { return string.Format("{0}: {1}", LocalizeStrings.Get("Сумма"), Parameter?.Balance?.ToString() ?? string.Empty); }
        }

        public List<IProduct> Products
        {
            get { return Parameter?.Products; }
        }

        #endregion

        #region Methods

        public void ProductOnTap(IProduct product)
        {
            // Null taps are ignored; otherwise the product and its type name are passed to the
            // details screen.
            if (product != null)
            {
                NavigationService.NavigateToViewModel<ProductDetailsViewModel>(product, product.ProductType.ToString());
            }
        }

        #endregion

    }
}
