/*
 * ContentControl that chooses a header template from the runtime type of its content each time the
 * content changes. Each product model or view model type maps to one template property, and
 * anything unmatched, including null, gets EmptyTemplate. The templates are plain CLR properties,
 * normally assigned in XAML.
 */
using Caliburn.Micro;
using Jaltario.Common.Commands;
using Jaltario.Common.Configuration;
using Jaltario.Common.Models;
using Jaltario.Core.Commands;
using Jaltario.Core.FinanceOperationCodes;
using Jaltario.Core.Models.Operations.Parameters;
using Jaltario.Services;
using Jaltario.Strings;
using Jaltario.ViewModels.Products;
using Jaltario.ViewModels.ViewModelBase;
using Jaltario.Views.Products;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages.Products
{
    public class ProductDetailsHeaderTemplateSelector : ContentControl
    {
        public DataTemplate Card { get; set; }
        public DataTemplate CreditCard { get; set; }
        public DataTemplate Account { get; set; }
        public DataTemplate Target { get; set; }
        public DataTemplate Loan { get; set; }
        public DataTemplate Ima { get; set; }
        public DataTemplate EmptyTemplate { get; set; }
        public DataTemplate DeliveryCardTemplate { get; set; }
        public DataTemplate ArrestedProductInfoTemplate { get; set; }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);

            // Null does not return here: it falls through to the type tests, fails every is check,
            // and reaches the final else, which sets EmptyTemplate again with the same result.
            if (newContent == null)
            {
                ContentTemplate = EmptyTemplate;
            }
            
            // Checks run in order and the first match wins; this only matters for content that is
            // an instance of more than one listed type.
            if (newContent is CardDetail)
            {
                ContentTemplate = Card;
            }
            else if (newContent is DebtDetailViewModel)
            {
                ContentTemplate = CreditCard;
            }
            else if (newContent is Account)
            {
                ContentTemplate = Account;
            }
            else if (newContent is Target || newContent is TargetDetailsHeaderViewModel)
            {
                ContentTemplate = Target;
            }
            else if (newContent is LoanDetail)
            {
                ContentTemplate = Loan;
            }
            else if (newContent is ImAccount)
            {
                ContentTemplate = Ima;
            }
            else if (newContent is DeliveryData)
            {
                ContentTemplate = DeliveryCardTemplate;
            }
            else if (newContent is ArrestedProductInfo)
            {
                ContentTemplate = ArrestedProductInfoTemplate;
            }
            else
            {
                ContentTemplate = EmptyTemplate;
            }
        }
    }
}
