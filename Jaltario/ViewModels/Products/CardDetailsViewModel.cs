/*
 * Drives the details screen for a single card, choosing from the card's type and state which tabs,
 * app bar buttons, header items and footer tiles appear, and which actions they lead to. Most
 * setup reads the inherited Product and DetailsOrigin. LoadCustomDetails fills the delivery data
 * and creates DebtInfo for credit cards. GetBalanceItem and GetHeaderItems then choose what the
 * page shows, and PaymentToProduct passes DebtInfo's autocompletion items on to the transfer form.
 * Clearing DebtInfo in LoadDetails on a forced update is what lets LoadCustomDetails create a new
 * debt view model afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Interfaces;
using Jaltario.Pages.Products;
using Jaltario.Payments;
using Jaltario.ViewModels.Map;
using Jaltario.ViewModels.Payments;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels.Products
{
    public class CardDetailsViewModel : ProductDetailsViewModel<Card, CardDetail>
    {
        private readonly ICallToJaltarioService _callToJaltarioService;
        private readonly IUserConfigurations _userConfigurations;


        /// <summary>
        /// Starts collapsed and is only switched to Visible by SetupView for a blocked card;
        /// nothing here collapses it again.
        /// </summary>
        private Visibility _lockIconVisibility = Visibility.Collapsed;


        public Visibility LockIconVisibility
        {
            get
            {
                return _lockIconVisibility;
            }
            set
            {
                // The early return skips the property-changed notification when the value has not
                // changed.
                if (_lockIconVisibility == value) return;
                _lockIconVisibility = value;
                NotifyOfPropertyChange(() => LockIconVisibility);
            }
        }

        public CardDetailsViewModel(ICallToJaltarioService callToJaltarioService, IUserConfigurations userConfigurations)
        {
            _callToJaltarioService = callToJaltarioService;
            _userConfigurations = userConfigurations;
        }



        /// <summary>
        /// Set only for cards with IsDelivery, and read by GetHeaderItems when it builds the
        /// header.
        /// </summary>
        private DeliveryData _deliveryInfo;
        /// <summary>
        /// Created once by LoadCustomDetails for a credit card that is not blocked, and kept until
        /// a forced reload clears it.
        /// </summary>
        private DebtDetailViewModel _debtInfo;

        protected DeliveryData DeliveryInfo
        {
            get { return _deliveryInfo; }
            set
            {
                if (Equals(_deliveryInfo, value)) return;
                _deliveryInfo = value;
                NotifyOfPropertyChange(() => DeliveryInfo);
            }
        }
        public DebtDetailViewModel DebtInfo
        {
            get { return _debtInfo; }
            set
            {
                if (Equals(_debtInfo, value)) return;
                _debtInfo = value;
                NotifyOfPropertyChange(() => DebtInfo);
            }
        }


        protected override void InitializePivotItems()
        {
            // The Details tab is always added first, so it is the first item in the pivot.
            AddPivotItem(ProductDetailsPivotItemType.Details, LocalizeStrings.Get("о карте"));

            if (Product.Type.Value == CardType.CrediCard)
            {
                // The Debt tab needs all three conditions: the card is not blocked, the user has
                // debt-info permission and the app configuration enables it.
                if (Product.State.Value != CardState.Blocked
                    && _userConfigurations.CreditCardDebtInfoPermission
                    && _appConfigurations.CreditCardDebtInfo)
                {
                    AddPivotItem(ProductDetailsPivotItemType.Debt);
                }
            }

            // Operations are listed only for Normal or Lost cards, so a blocked card shows Details
            // and at most Debt.
            if (Product.State.Value == CardState.Normal || Product.State.Value == CardState.Lost)
            {
                AddPivotItem(ProductDetailsPivotItemType.Operations);
            }
        }


        protected override void SetupView()
        {
            SubTitle = Product.NumberCardFilter;
            EditNameTitle = LocalizeStrings.Get("Переименовать карту");

            if (Product.State.Value == CardState.Blocked)
            {
                LockIconVisibility = Visibility.Visible;
            }
        }

        protected override void InitializeAppBar()
        {
            // Renaming the card is offered only while its state is Normal.
            AppBarButtonEditVisibility = Product.State.Value == CardState.Normal
                ? Visibility.Visible
                : Visibility.Collapsed;


            AppBarButtonRefreshVisibility = Visibility.Visible;
            // Bank details need a card account number, so the button is hidden when CardAccount is
            // null or empty.
            AppBarButtonBankDetailsVisibility = !string.IsNullOrEmpty(Product.CardAccount)
                ? Visibility.Visible
                : Visibility.Collapsed;

            AppBarButtonBlockCardVisibility = Product.State.Value == CardState.Normal
                ? Visibility.Visible
                : Visibility.Collapsed;

            // The info button is only ever set to Visible here; for any other state it keeps
            // whatever value it already had. A Lost card, for example, gets the button.
            if (Product.State.Value != CardState.Normal
                && Product.State.Value != CardState.Blocked
                && Product.State.Value != CardState.Closed
                && Product.State.Value != CardState.Stolen
                )
            {
                AppBarButtonBlockedCardInfoVisibility = Visibility.Visible;
            }
        }


        protected override async Task LoadDetails(CancellationToken token, bool isMustUpdate = false)
        {
            // LoadCustomDetails builds a DebtDetailViewModel only when DebtInfo is null, so
            // clearing it first makes a forced refresh build a new one from the reloaded details.
            if (isMustUpdate)
            {
                DebtInfo = null;
            }

            await base.LoadDetails(token, isMustUpdate);
        }


        protected override async Task LoadCustomDetails(bool isMustUpdate)
        {
            if (Product.IsDelivery)
            {
                // isMustUpdate is passed on to the details manager along with the card Id.
                var deliveryDetails = await _detailsManager.GetDeliveryCardDetails(Product.Id, isMustUpdate);
                DeliveryInfo = new DeliveryData { DeliveryDetails = deliveryDetails };
            }

            // A blocked credit card gets no debt view model, which matches InitializePivotItems
            // leaving out its Debt tab.
            if (Product.Type.Value == CardType.CrediCard && Product.State.Value != CardState.Blocked)
            {
                // The null check keeps an existing debt view model on an ordinary reload, and
                // LoadDetails clears it when a forced update is needed.
                if (DebtInfo == null)
                {
                    DebtInfo = new DebtDetailViewModel(DetailsOrigin, _resourcesManager);
                }
            }
        }


        protected override object GetBalanceItem()
        {
            // Returns nothing to show until the card details have loaded.
            if (DetailsOrigin == null)
            {
                return null;
            }


            // A credit card with debt data shows the debt view model as its balance, and any other
            // card shows the raw details.
            if (DebtInfo != null)
            {
                return DebtInfo;
            }

            return DetailsOrigin;
        }


        protected override List<object> GetHeaderItems()
        {
            var list = base.GetHeaderItems();
            if (Product.IsDelivery)
            {
                // DeliveryInfo is whatever LoadCustomDetails last stored, and it is added after
                // the base header items.
                list.Add(DeliveryInfo);
            }

            if (Product.Arrested.Value)
            {
                // The arrested-product notice is added last, after any delivery item.
                list.Add(new ArrestedProductInfo(_windowsManager));
            }

            return list;
        }



        public override void PaymentFromProduct()
        {
            // The demo-mode check runs before the analytics event and the navigation.
            DemoService.CheckDemoMode();
            SendProductsAnalyticsEvent("Payments Click");

            // The payments list opens with this card preselected as the source of funds.
            NavigationService.NavigateToViewModel<SelectPaymentViewModel>(new SelectPaymentParameters
            {
                Title = LocalizeStrings.Get("ПЛАТЕЖИ И ПЕРЕВОДЫ"),
                FromProductId = Product.ProductId
            });
        }


        protected override List<DetailsFooterItem> GetFooterItems()
        {
            var footer = new List<DetailsFooterItem>();
            // Tiles follow state: a Blocked card gets only Unlock, and a Normal card gets payments
            // and top-up, plus SMS notifications when mobile bank is enabled in config and the
            // user's registration permission is Ufs. That gives at most three tiles, in this
            // order.
            if (Product.State.Value == CardState.Blocked)
            {
                footer.Add(new DetailsFooterItem(UnlockCard)
                {
                    Text = LocalizeStrings.Get("Разблокировать"),
                    Visibility = Visibility.Visible,
                    Image = "/Resources/Images/TileImages/Unlock.png",
                    BrushColor = _resourcesManager.SbGreenColor
                });
            }

            if (Product.State.Value == CardState.Normal)
            {
                footer.Add(new DetailsFooterItem(PaymentFromProduct)
                {
                    Text = LocalizeStrings.Get("Платежи и переводы"),
                    Image = "/Resources/Images/TileImages/Transfer.png",
                    Visibility = Visibility.Visible,
                    BrushColor = _resourcesManager.SbGreenColor
                });

                footer.Add(new DetailsFooterItem(PaymentToProduct)
                {
                    Text = LocalizeStrings.Get("Пополнить"),
                    Image = "/Resources/Images/TileImages/Plus.png",
                    Visibility = Visibility.Visible,
                    BrushColor = _resourcesManager.SbGreenColor
                });
            }

            if (Product.State.Value == CardState.Normal
                && _appConfigurations.MobileBank
                && _userConfigurations.MobileBankRegistration == PermissionValue.Ufs)
            {
                footer.Add(new DetailsFooterItem(GoToMobileBank)
                {
                    Text = LocalizeStrings.Get("СМС-\nуведомления"),
                    Image = "/Resources/Images/TileImages/MobileBank.png",
                    Visibility = Visibility.Visible,
                    BrushColor = _resourcesManager.SbGreenColor
                });
            }

            return footer;
        }




        public override void PaymentToProduct()
        {
            DemoService.CheckDemoMode();

            // Topping up a credit card opens an internal transfer between the user's own accounts,
            // with this card preselected as the destination; other card types fall through to the
            // base behaviour.
            if (Product.Type.Value == CardType.CrediCard)
            {
                SendProductsAnalyticsEvent("Add Click");
                var parameters = new PayParameters
                {
                    PaymentType = PaymentFormType.Internal,
                    Header = LocalizeStrings.Get("ПЕРЕВОД МЕЖДУ СВОИМИ СЧЕТАМИ"),
                    FieldPrepareParameters = new FieldsPrepareParameters
                    {
                        PreSelectedToResource = Product.ProductId
                    },
                };

                // Amount suggestions come from the debt view model; with no DebtInfo loaded the
                // value is null.
                parameters.AddCustomParameter(new InternalPaymentParams
                {
                    AmountAutocompletionItems = DebtInfo?.PaymentAutocompletionItems
                });

                NavigationService.NavigateToViewModel<PaymentViewModel>(parameters);
                return;
            }

            base.PaymentToProduct();
        }


        public async void AppBarButtonBlockCardClick()
        {
            SendProductsAnalyticsEvent("Block Click");

            string message = LocalizeStrings.Get("Вы можете подать в банк заявку на блокировку пластиковой карты. После исполнения операции разблокировка карты невозможна.\n\nВы действительно хотите заблокировать карту ? ");
            // Blocking is a two-step flow: it opens the blocking payment form only when this
            // confirmation returns OkYes, and any other result does nothing.
            var confirmationResult = await _messageDialogService.ShowDialog(message, LocalizeStrings.Get("Внимание!"),
                LocalizeStrings.Get("ок"), LocalizeStrings.Get("отмена"));

            if (confirmationResult == DialogResult.OkYes)
            {
                // Here the card is preselected as the source resource, whereas a top-up preselects
                // it as the destination.
                var parameters = new PayParameters
                {
                    Header = LocalizeStrings.Get("БЛОКИРОВКА КАРТЫ"),
                    PaymentType = PaymentFormType.BlockPlasticCard,
                    FieldPrepareParameters = new FieldsPrepareParameters
                    {
                        PreSelectedFromResource = Product.ProductId
                    }
                };

                NavigationService.NavigateToViewModel<PaymentViewModel>(parameters);
            }
        }


        public async void AppBarButtonBlockedCardInfoClick()
        {
            await _messageDialogService.ShowMessage(LocalizeStrings.Get("Чтобы активировать карту, заберите ее в отделении и совершите любую операцию в банкомате «Сбербанка». Например, проверьте баланс."),
               LocalizeStrings.Get("Ваша карта не активирована"));
        }


        public async void UnlockCard()
        {
            // Unlocking cannot be done in the app: the dialog asks the user to call the contact
            // centre, and confirming opens the call menu.
            var message = LocalizeStrings.Get("Чтобы перевыпустить или разблокировать карту, позвоните в Контактный центр");

            var result = await _messageDialogService.ShowDialog(message, LocalizeStrings.Get("Позвонить"), LocalizeStrings.Get("отмена"));
            if (result == DialogResult.OkYes)
            {
                // The page's Title element serves as the anchor element for the call menu.
                CallToBank((GetView() as Pages.Products.ProductDetailsPage).Title);
            }
        }


        public void CallToBank(FrameworkElement source)
        {
            AnalyticsManager.WithParam("Screen", "ProductDetailsPage").SendEvent("Call To Bank Click");
            // Logs the analytics event, then opens the call menu anchored at the given element,
            // passing false as the second argument.
            _callToJaltarioService.OpenMenu(source, false);
        }


        public void GoToOffice()
        {
            NavigationService.NavigateToViewModel<MapViewModel>(null);
        }

        public void DebtHelpClick()
        {
            // The help page receives the loaded details' CreditType as its navigation parameter,
            // so DetailsOrigin must already be loaded.
            NavigationService.NavigateToViewModel<DebtDetailsHelpViewModel>(DetailsOrigin.CreditType);
        }

        public void GoToMobileBank()
        {
            SendProductsAnalyticsEvent("MobileBank Click");
            // The mobile bank page receives this card's Id through its CardId property.
            NavigationService.For<MobileBankViewModel>()
                .WithParam(x => x.CardId, Product.Id)
                .Navigate();
        }
    }
}
