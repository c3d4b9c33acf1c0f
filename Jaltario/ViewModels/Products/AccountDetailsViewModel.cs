/*
 * Shows a deposit account's detail page. It looks up the deposit type whose title matches the
 * details' description, and that type decides whether top-up and withdrawal are allowed. From the
 * account's state it then builds the pivot tabs, app bar buttons, an arrest banner and the footer
 * action buttons. The two operation flags set by LoadCustomDetails are the only state it shares
 * with GetFooterItems. Both flags start as true, so both buttons appear when no deposit type
 * matches. The footer buttons and the interest button each open PaymentViewModel with prepared
 * PayParameters. Closing an account with a balance under 0.01 first runs the payment service's
 * first two steps itself.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Caliburn.Micro;
using Jaltario.Api.Portable.DTO.ResponseData.MbBusinessObjects;
using Jaltario.Common.Api;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Common.Utils.Extensions;
using Jaltario.Common.ViewModels.Payments;
using Jaltario.Core.Interfaces;
using Jaltario.DepositOpening;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Pages;
using Jaltario.Pages.Products;
using Jaltario.Services;
using Jaltario.ViewModels.Payments;

namespace Jaltario.ViewModels.Products
{
    public class AccountDetailsViewModel : ProductDetailsViewModel<Account, AccountDetail>
    {
        private readonly IDepositOpeningManager _depositOpeningManager;
        private enum ButtonAccountType { PaymentTo, PaymentFrom, Close }
        /// <summary>
        /// Set by LoadCustomDetails from the matching deposit type and read by GetFooterItems to
        /// decide whether the top-up button is added.
        /// </summary>
        private bool _incomingOperationEnabled = true;
        /// <summary>
        /// Set by LoadCustomDetails from the matching deposit type and read by GetFooterItems to
        /// decide whether the withdraw button is added.
        /// </summary>
        private bool _outgoingOperationEnabled = true;

        public AccountDetailsViewModel(IDepositOpeningManager depositOpeningManager)
        {
            _depositOpeningManager = depositOpeningManager;
        }

        protected override async Task LoadCustomDetails(bool isMustUpdate)
        {
            // When DetailsOrigin is null, the null-conditional passes null as the title to look
            // up.
            var deposit = await _depositOpeningManager.GetDepositTypeByTitle(DetailsOrigin?.Description);
            // With no matching type, both flags keep their current values, which are true until
            // some earlier load changed them.
            if (deposit == null)
            {
                return;
            }

            _incomingOperationEnabled = deposit.InEnabled;
            _outgoingOperationEnabled = deposit.OutEnabled;
        }

        protected override void InitializePivotItems()
        {
            AddPivotItem(ProductDetailsPivotItemType.Details, LocalizeStrings.Get("о вкладе"));
            AddPivotItem(ProductDetailsPivotItemType.Operations);
        }

        protected override void SetupView()
        {
            SubTitle = Product.Rate + "%";
            EditNameTitle = LocalizeStrings.Get("Переименовать вклад");
        }

        protected override void InitializeAppBar()
        {
            AppBarButtonEditVisibility = Visibility.Visible;
            AppBarButtonRefreshVisibility = Visibility.Visible;
            // Bank details are offered only for an active account; a null Product makes the
            // comparison false and collapses the button.
            AppBarButtonBankDetailsVisibility = Product?.State.Value == AccountState.Active ? Visibility.Visible : Visibility.Collapsed;

            // A null DetailsOrigin counts as false. This branch only ever makes the button visible
            // and never collapses it.
            if ((DetailsOrigin?.CanChangePercentDestination ?? false) == true)
            {
                AppBarButtonPercentChangeVisibility = Visibility.Visible;
            }
        }

        protected override List<object> GetHeaderItems()
        {
            var items = base.GetHeaderItems();

            // Если счет арестован, то добавляем плашку о том, что он арестован

            if (Product.Arrested.Value == true)
            {
                // The banner goes after whatever the base header items are, so it appears last.
                ArrestedProductInfo arrestInfo = new ArrestedProductInfo(_windowsManager);
                items.Add(arrestInfo);
            }

            return items;
        }

        protected override List<DetailsFooterItem> GetFooterItems()
        {
            var items = new List<DetailsFooterItem>();

            // A closed account gets an empty footer, whatever the operation flags say.
            if (Product.State.Value == AccountState.Close)
            {
                return items;
            }

            if (_incomingOperationEnabled)
            {
                // Buttons are added in a fixed order: top-up, then withdraw, then close.
                AddFooterButtonToList(ButtonAccountType.PaymentTo, items);
            }

            if (_outgoingOperationEnabled)
            {
                AddFooterButtonToList(ButtonAccountType.PaymentFrom, items);
            }

            // The close button also depends on the AccountClosing setting. With it off, only the
            // top-up and withdraw buttons allowed by the flags are returned.
            if (!_appConfigurations.AccountClosing)
            {
                return items;
            }

            if (Product.State.Value == AccountState.Active || Product.State.Value == AccountState.InSending ||
                 Product.Arrested.Value == false)
            {
                AddFooterButtonToList(ButtonAccountType.Close, items);
            }

            return items;
        }

        /// <summary>
        /// Builds one footer button for the given kind and appends it. Each button is bound to its
        /// handler: PaymentToProduct, PaymentFromProduct or CloseAccount. The close button uses the
        /// orange brush, the others the green one.
        /// </summary>
        private void AddFooterButtonToList(ButtonAccountType type, List<DetailsFooterItem> list)
        {
            // A null list is ignored rather than raising an error.
            if (list == null)
            {
                return;
            }

            switch (type)
            {
                case ButtonAccountType.PaymentTo:
                    {
                        DetailsFooterItem footerItem = new DetailsFooterItem(PaymentToProduct)
                        {
                            Text = LocalizeStrings.Get("Пополнить"),
                            Image = "/Resources/Images/TileImages/Plus.png",
                            Visibility = Visibility.Visible,
                            BrushColor = _resourcesManager.SbGreenColor
                        };
                        list.Add(footerItem);
                        break;
                    }

                case ButtonAccountType.PaymentFrom:
                    {
                        DetailsFooterItem footerItem = new DetailsFooterItem(PaymentFromProduct)
                        {
                            Text = LocalizeStrings.Get("Вывести"),
                            Image = "/Resources/Images/TileImages/Transfer.png",
                            Visibility = Visibility.Visible,
                            BrushColor = _resourcesManager.SbGreenColor
                        };
                        list.Add(footerItem);
                        break;
                    }

                case ButtonAccountType.Close:
                    {
                        DetailsFooterItem footerItem = new DetailsFooterItem(CloseAccount)
                        {
                            Text = LocalizeStrings.Get("Закрыть"),
                            Image = "/Resources/Images/TileImages/Close.png",
                            Visibility = Visibility.Visible,
                            BrushColor = _resourcesManager.SbOrangeColor
                        };

                        list.Add(footerItem);

                        break;
                    }
            }
        }

        /// <summary>
        /// The footer action for closing. It prepares the account-closing form with this account
        /// preselected as the source and its full balance as the amount.
        /// </summary>
        public async void CloseAccount()
        {
            DemoService.CheckDemoMode();

            SendProductsAnalyticsEvent("Close Click");

            PayParameters param = new PayParameters
            {
                PaymentType = PaymentFormType.AccountClosing,
                Header = LocalizeStrings.Get("ЗАКРЫТИЕ ВКЛАДА"),
                FieldPrepareParameters = new FieldsPrepareParameters
                {
                    PreSelectedFromResource = Product.ProductId,
                    PrepareAmountDouble = Product.Balance.Amount
                }
            };

            // A balance below 0.01 (e.g. 0 or 0.004) is treated as empty and goes through
            // CloseEmptyAccount; a balance of 150.00 skips this and opens the form with 150
            // prefilled.
            if (Product.Balance.Amount < 0.01)
            {
                // Running through AddTask gives the work a cancellation token. If the run is
                // cancelled or returns null, the method returns without navigating.
                TaskCancellable<PayParameters> preparePayParameters =
                    await AddTask(async (CancellationToken t) => await CloseEmptyAccount(param, t));

                if (preparePayParameters.IsCanceled || preparePayParameters.Result == null)
                {
                    return;
                }

                param = preparePayParameters.Result;
            }
            
            // For an empty account, param now holds the parameters returned after the two service
            // steps, with the action set to Confirm.
            NavigationService.NavigateToViewModel<PaymentViewModel>(param);
        }

        /// <summary>
        /// Advances the closing payment two steps by calling the service's Start and then Next on
        /// the result. After each step it checks both success and cancellation. It returns null on
        /// the first failure or cancel, otherwise the latest parameters.
        /// </summary>
        private async Task<PayParameters> CloseEmptyAccount(PayParameters param, CancellationToken token = default(CancellationToken))
        {
            var mock = await _payService.Start(param, token);
            if (!mock.IsSuccess || token.IsCancellationRequested)
            {
                return null;
            }

            mock = await _payService.Next(mock, token);
            if (!mock.IsSuccess || token.IsCancellationRequested)
            {
                return null;
            }

            // The returned parameters carry the Confirm action into the payment view model.
            mock.Params.Action = PayAction.Confirm;

            return mock.Params;
        }

        /// <summary>
        /// Opens the interest-destination change form.
        /// </summary>
        public async void AppBarButtonPercentChangeClick()
        {
            DemoService.CheckDemoMode();

            SendProductsAnalyticsEvent("Percents Click");

            PayParameters param = new PayParameters
            {
                Header = LocalizeStrings.Get("НАЧИСЛЕНИЕ ПРОЦЕНТОВ"),
                PaymentType = PaymentFormType.AccountChangeInterestDestination
            };

            // The whole account object is passed as a custom parameter, not just its id.
            param.AddCustomParameter(new AccountChangeInterestDestinationClaimParams { Account = Product });

            NavigationService.NavigateToViewModel<PaymentViewModel>(param);
        }
    }
}
