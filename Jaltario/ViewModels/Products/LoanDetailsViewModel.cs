/*
 * Shows a loan's detail page with one details tab, rename and refresh buttons, and the raw loan
 * details as the balance item. The footer holds one button, chosen by scanning the detail text
 * lines. If a line mentions "способ" without "аннуитетный", the button opens a loan payment form.
 * Otherwise it shows a dialog explaining that repayment happens automatically.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using Caliburn.Micro;
using Jaltario.Api.Portable.DTO.ResponseData.MbBusinessObjects;
using Jaltario.Common.Api;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Common.Utils.Extensions;
using Jaltario.Common.ViewModels.Payments;
using Jaltario.Core.Interfaces;
using Jaltario.Pages;
using Jaltario.Pages.Products;
using Jaltario.Payments;
using Jaltario.Services;
using Jaltario.ViewModels.Payments;
using LoanDetail = Jaltario.Common.Models.LoanDetail;

namespace Jaltario.ViewModels.Products
{
    public class LoanDetailsViewModel : ProductDetailsViewModel<Loan, LoanDetail>
    {
        protected override void InitializePivotItems()
        {
            AddPivotItem(ProductDetailsPivotItemType.Details, LocalizeStrings.Get("о кредите"));
        }

        protected override void SetupView()
        {
            EditNameTitle = LocalizeStrings.Get("Переименовать кредит");
        }

        protected override void InitializeAppBar()
        {
            AppBarButtonEditVisibility = Visibility.Visible;
            AppBarButtonRefreshVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Returns the raw details from the details manager for this product in place of the base
        /// balance item.
        /// </summary>
        protected override object GetBalanceItem()
        {
            return _detailsManager.GetRawDetails(Product);
        }

        protected override List<DetailsFooterItem> GetFooterItems()
        {
            var items = new List<DetailsFooterItem>();

            // Each detail line is lowercased before matching. For example, a line containing
            // "способ" and "дифференцированный" selects the payment button, while one containing
            // both "способ" and "аннуитетный" does not. If no line matches, or Details is empty,
            // the else branch is taken.
            if (Details.Any(x => x.ToLower().Contains("способ")
                && !x.ToLower().Contains("аннуитетный")))
            {
                DetailsFooterItem footerItem = new DetailsFooterItem(LoanPayment)
                {
                    Text = LocalizeStrings.Get("Оплатить"),
                    Image = "/Resources/Images/TileImages/Transfer.png",
                    Visibility = Visibility.Visible,
                    BrushColor = _resourcesManager.SbGreenColor
                };

                items.Add(footerItem);
            }
            else
            {
                // The fallback button makes no payment. It only shows the automatic-repayment
                // message.
                DetailsFooterItem footerItem = new DetailsFooterItem(AnnuityLoanMessage)
                {
                    Text = LocalizeStrings.Get("Как оплатить"),
                    Image = "/Resources/Images/TileImages/Transfer.png",
                    Visibility = Visibility.Visible,
                    BrushColor = _resourcesManager.SbGreenColor
                };

                items.Add(footerItem);
            }

            return items;
        }

        /// <summary>
        /// Opens the loan payment form with this loan preselected as the destination and the loan's
        /// own name as the header.
        /// </summary>
        private void LoanPayment()
        {
            DemoService.CheckDemoMode();

            PayParameters param = new PayParameters
            {
                PaymentType = PaymentFormType.LoanPayment,
                Header = Product.Name,
                FieldPrepareParameters = new FieldsPrepareParameters { PreSelectedToResource = Product.ProductId }
            };

            NavigationService.NavigateToViewModel<PaymentViewModel>(param);
        }

        /// <summary>
        /// Shows the automatic-repayment explanation in a message dialog, awaiting its display.
        /// </summary>
        public async void AnnuityLoanMessage()
        {
            await _messageDialogService.ShowMessage(LocalizeStrings.Get("Погашение данного кредита осуществляется автоматически на основании длительного поручения со счета карты или вклада.\nВам необходимо обеспечить наличие средств на счете карты или вклада на дату списания по кредиту."),
                LocalizeStrings.Get("Уважаемый клиент!"));
        }
    }
}
