/*
 * Shows a metal account's detail page with one details tab, a rename button, an arrest banner when
 * the account is arrested and, for an active account only, Sell and Buy footer buttons. Each
 * footer button opens PaymentViewModel on the same metal sell-or-buy form. The two buttons differ
 * in which side the account is preselected on and which amount field is exact. In both cases the
 * metal is derived from the account's balance currency.
 */
using System.Collections.Generic;
using Windows.UI.Xaml;
using Caliburn.Micro;
using Jaltario.Common.Api;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Common.ViewModels.Payments;
using Jaltario.Core.Interfaces;
using Jaltario.Ima;
using Jaltario.Pages;
using Jaltario.Pages.Products;
using Jaltario.Payments;
using Jaltario.Services;
using Jaltario.ViewModels.Payments;

namespace Jaltario.ViewModels.Products
{
    public class ImaDetailsViewModel : ProductDetailsViewModel<ImAccount, object>
    {
        protected override void InitializePivotItems()
        {
            AddPivotItem(ProductDetailsPivotItemType.Details, LocalizeStrings.Get("о счете"));
        }

        protected override void SetupView()
        {
            EditNameTitle = LocalizeStrings.Get("Переименовать счет");
        }

        protected override void InitializeAppBar()
        {
            AppBarButtonEditVisibility = Visibility.Visible;
        }

        protected override List<object> GetHeaderItems()
        {
            var items = base.GetHeaderItems();

            // The arrest banner goes after the base header items.
            if (Product.Arrested.Value == true)
            {
                ArrestedProductInfo arrestInfo = new ArrestedProductInfo(_windowsManager);
                items.Add(arrestInfo);
            }

            return items;
        }

        protected override List<DetailsFooterItem> GetFooterItems()
        {
            var items = new List<DetailsFooterItem>();

            // Any state other than Active yields an empty footer, so the user cannot trade in that
            // state.
            if (Product.State.Value == IMAState.Active)
            {
                DetailsFooterItem footerItemSell = new DetailsFooterItem(SellIma)
                {
                    Text = LocalizeStrings.Get("Продать"),
                    Image = "/Resources/Images/TileImages/Minus.png",
                    Visibility = Visibility.Visible,
                    BrushColor = _resourcesManager.SbGreenColor
                };

                DetailsFooterItem footerItemBuy = new DetailsFooterItem(BuyIma)
                {
                    Text = LocalizeStrings.Get("Купить"),
                    Image = "/Resources/Images/TileImages/Plus.png",
                    Visibility = Visibility.Visible,
                    BrushColor = _resourcesManager.SbGreenColor
                };

                // Sell is added before Buy, which fixes their order in the footer.
                items.Add(footerItemSell);
                items.Add(footerItemBuy);
            }

            return items;
        }

        /// <summary>
        /// Sells metal from this account. The account is preselected as the source ("from")
        /// resource.
        /// </summary>
        private void SellIma()
        {
            DemoService.CheckDemoMode();

            PayParameters param = new PayParameters
            {
                PaymentType = PaymentFormType.ImaSellOrBuy,
                Header = LocalizeStrings.Get("ПРОДАТЬ МЕТАЛЛ"),
                FieldPrepareParameters = new FieldsPrepareParameters { PreSelectedFromResource = Product.ProductId }
            };

            // ChargeOffFieldExact marks the charge-off amount as the exact one, matching this
            // account being the one debited.
            param.AddCustomParameter(new ImaPaymentParams
            {
                AmountType = ExactAmountType.ChargeOffFieldExact,
                Metall = ImaUtils.CurrencyToMetall(Product.Balance.Currency)
            });

            NavigationService.NavigateToViewModel<PaymentViewModel>(param);
        }

        /// <summary>
        /// Buys metal into this account. The account is preselected as the destination ("to")
        /// resource, the opposite side from SellIma.
        /// </summary>
        private void BuyIma()
        {
            DemoService.CheckDemoMode();

            PayParameters param = new PayParameters
            {
                PaymentType = PaymentFormType.ImaSellOrBuy,
                Header = LocalizeStrings.Get("КУПИТЬ МЕТАЛЛ"),
                FieldPrepareParameters = new FieldsPrepareParameters { PreSelectedToResource = Product.ProductId }
            };

            // DestinationFieldExact marks the destination amount as exact, mirroring the sell
            // case. The metal again comes from the balance currency.
            param.AddCustomParameter(
                new ImaPaymentParams
                {
                    AmountType = ExactAmountType.DestinationFieldExact,
                    Metall = ImaUtils.CurrencyToMetall(Product.Balance.Currency)
                });

            NavigationService.NavigateToViewModel<PaymentViewModel>(param);
        }
    }
}
