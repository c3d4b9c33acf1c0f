/*
 * Details page for a savings target (Target with AccountDetail details), built on the shared
 * product details base. It sets up pivot items, a subtitle from the target's comment or category,
 * app bar buttons and a lazily created header view model. LoadCustomDetails looks up a deposit
 * type by the details' description and stores whether money may go in or out. GetFooterItems uses
 * those flags to choose the footer buttons. CloseTarget builds closing payment parameters and, for
 * an empty target, runs the first two payment steps under AddTask before opening the payment
 * screen.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Api.Common.Managers;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Models;
using Jaltario.DepositOpening;
using Jaltario.Pages.Products;
using Jaltario.Payments;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Payments.Targets;
using Windows.System;
using Windows.UI.Xaml;
using Helpers = Jaltario.Common.Utils.Helpers;
using LocalizeStrings = Jaltario.Common.Utils.LocalizeStrings;

namespace Jaltario.ViewModels.Products
{
    public class TargetDetailsViewModel : ProductDetailsViewModel<Target, AccountDetail>
    {
        #region Private and protected fields

        private readonly IDepositOpeningManager _depositOpeningManager;
        private readonly ITargetsManager _targetsManager;
        private readonly IUserConfigurations _userConfigurations;
        /// <summary>
        /// Created on first use by the property below, then reused.
        /// </summary>
        private TargetDetailsHeaderViewModel _targetDetailsHeaderViewModel;

        /// <summary>
        /// Both start true and stay true unless LoadCustomDetails finds a matching deposit type, so
        /// until then both footer buttons are offered.
        /// </summary>
        private bool _incomingOperationEnabled = true;
        private bool _outgoingOperationEnabled = true;

        #endregion

        #region Public and private properties

        private TargetDetailsHeaderViewModel TargetDetailsHeaderViewModel
        {
            get
            {
                // Built once from base.Parameter and the base's services; each later read returns
                // the same instance.
                return _targetDetailsHeaderViewModel
                    ?? (_targetDetailsHeaderViewModel = new TargetDetailsHeaderViewModel(base.Parameter,
                        _targetsManager, _messageDialogService, _capabilitiesService,
                        _extendedFilePickerService));
            }
        }

        #endregion

        #region Constructors and destructors

        public TargetDetailsViewModel(ITargetsManager targetsManager, IDepositOpeningManager depositOpeningManager,
            IUserConfigurations userConfigurations)
        {
            _targetsManager = targetsManager;
            _depositOpeningManager = depositOpeningManager;
            _userConfigurations = userConfigurations;
        }

        #endregion

        #region Protected and private methods

        protected override void InitializePivotItems()
        {
            AddPivotItem(ProductDetailsPivotItemType.Details, LocalizeStrings.Get("о цели"));
            AddPivotItem(ProductDetailsPivotItemType.Operations, null);
        }

        protected override void SetupView()
        {
            string target;
            // Type is read through .Value, so it must have a value here.
            if (Product.Type.Value == TargetType.Simple)
            {
                // Simple targets show their comment and other types their category name; null
                // becomes an empty string before ToLower.
                target = Product.Comment ?? "";
            }
            else
            {
                target = Product.CategoryName ?? "";
            }
            // The leading newline puts the subtitle on its own line under the title.
            SubTitle = "\n" + target.ToLower();
        }

        protected override void InitializeAppBar()
        {
            AppBarButtonEditVisibility = Visibility.Visible;
            AppBarButtonEditLabel = LocalizeStrings.Get("редактировать");
            AppBarButtonRefreshVisibility = Visibility.Visible;
            AppBarButtonCreateTargetVisibility = Visibility.Visible;
        }

        protected override object GetBalanceItem()
        {
            return TargetDetailsHeaderViewModel;
        }

        protected override List<DetailsFooterItem> GetFooterItems()
        {
            var footerItems = new List<DetailsFooterItem>();
            // A target with no account gets an empty footer, with no top-up, withdraw or close
            // buttons.
            if (Product.Account != null)
            {
                if (_incomingOperationEnabled)
                    footerItems.Add(new DetailsFooterItem(PaymentToProduct)
                    {
                        Text = LocalizeStrings.Get("Пополнить"),
                        Image = "/Resources/Images/TileImages/Plus.png",
                        Visibility = Visibility.Visible,
                        BrushColor = _resourcesManager.SbGreenColor
                    });
                if (_outgoingOperationEnabled)
                    footerItems.Add(new DetailsFooterItem(PaymentFromProduct)
                    {
                        Text = LocalizeStrings.Get("Вывести"),
                        Image = "/Resources/Images/TileImages/WithDraw.png",
                        Visibility = Visibility.Visible,
                        BrushColor = _resourcesManager.SbGreenColor
                    });
                // The close button needs both the app-wide TargetClosing setting and the user's
                // TargetsPermission, which is cast to bool.
                if (_appConfigurations.TargetClosing && (bool)_userConfigurations.TargetsPermission)
                    footerItems.Add(new DetailsFooterItem(CloseTarget)
                    {
                        Text = LocalizeStrings.Get("Закрыть"),
                        Image = "/Resources/Images/TileImages/Close.png",
                        Visibility = Visibility.Visible,
                        BrushColor = _resourcesManager.SbOrangeColor
                    });
            }
            return footerItems;
        }

        protected override async Task LoadCustomDetails(bool isMustUpdate)
        {
            // DetailsOrigin may be null, in which case a null title is passed to the lookup.
            var depositType = await _depositOpeningManager.GetDepositTypeByTitle(DetailsOrigin?.Description);
            // With no matching deposit type, the flags keep their current values.
            if (depositType != null)
            {
                _incomingOperationEnabled = depositType.InEnabled;
                _outgoingOperationEnabled = depositType.OutEnabled;
            }
        }

        public override async void AppBarButtonEditClick()
        {
            DemoService.CheckDemoMode();
            // The existing target is passed to the creation screen, so editing goes through that
            // screen with this target as its parameter.
            NavigationService.NavigateToViewModel<TargetCreatingViewModel>(Product);
        }

        public async void AppBarButtonCreateTargetClick()
        {
            DemoService.CheckDemoMode();
            NavigationService.NavigateToViewModel<SelectTargetTypeViewModel>();
        }

        public async void CloseTarget()
        {
            DemoService.CheckDemoMode();
            SendProductsAnalyticsEvent("Close Click");
            // The closing payment preselects this target as the source and pre-fills the amount
            // with its whole balance.
            var param = new PayParameters
            {
                PaymentType = PaymentFormType.TargetClosing,
                Header = LocalizeStrings.Get("ЗАКРЫТИЕ ЦЕЛИ"),
                FieldPrepareParameters = new FieldsPrepareParameters
                {
                    PreSelectedFromResource = Product.ProductId,
                    PrepareAmountDouble = Product.Balance.Amount
                }
            };
            param.AddCustomParameter(new AccountClosingParams
            {
                IsTargetClosing = true
            });

            // A balance under 0.01 counts as empty: 0.004 takes this path, while 0.01 goes
            // straight to the payment form with the parameters built above.
            if (Product.Balance.Amount < 0.01)
            {
                var closeEmptyTaskCancellable = await AddTask(t => CloseEmptyTarget(param, t));

                // A cancelled task or a null result (a failed or cancelled step) stops here
                // without navigating.
                if (closeEmptyTaskCancellable.IsCanceled || closeEmptyTaskCancellable.Result == null)
                    return;
                // The prepared parameters come from the payment service's second step and replace
                // the ones built above.
                param = closeEmptyTaskCancellable.Result;
            }

            NavigationService.NavigateToViewModel<PaymentViewModel>(param);
        }

        private async Task<PayParameters> CloseEmptyTarget(PayParameters param,
            CancellationToken token = default(CancellationToken))
        {
            // Start and Next run in order, and each is checked for success and cancellation.
            // Either failure returns null.
            var step = await _payService.Start(param, token);
            if (!step.IsSuccess || token.IsCancellationRequested)
                return null;
            step = await _payService.Next(step, token);
            if (!step.IsSuccess || token.IsCancellationRequested)
                return null;
            // The step parameters are marked with PayAction.Pay before being returned to
            // CloseTarget for the payment screen.
            step.Params.Action = PayAction.Pay;
            return step.Params;
        }

        #endregion
    }
}
