/*
 * A generic base for product details screens that holds a product of type T and loads its details
 * and its operations through a details manager. It also publishes header items, footer items and
 * app bar flags for the view to bind to. LoadDetails runs a fixed sequence: fetch the details,
 * keep the raw details cast to Y, run the subclass hook, rebuild the header and footer lists, then
 * set up the app bar. Button handlers check demo mode, send an analytics event built from the
 * product type and an action name, then navigate or open a dialog. Statistics are recorded on
 * initialization and whenever a statement is actually requested.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common.Extensions;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.GeneralGroups;
using Jaltario.Pages.Products;
using Jaltario.Payments;
using Jaltario.ViewModels.Payments;
using Windows.UI.Xaml;
using IProduct = Jaltario.Common.Models.IProduct;

namespace Jaltario.ViewModels.Products
{
    /// <summary>
    /// T must be an IProduct so that ProductId and ProductType can be read from it. Y is
    /// constrained to a class because LoadDetails converts the raw details with an `as` cast, which
    /// needs a reference type.
    /// </summary>
    public abstract class ProductDetailsViewModel<T, Y> : ProductDetailsViewModel where T : IProduct where Y : class
    {
        private T _product;

        public T Parameter
        {
            get { return _product; }
            set
            {
                // The static Equals treats two nulls as equal and otherwise uses T's own equality,
                // so assigning the same product again raises no notifications.
                if (Equals(_product, value))
                    return;

                _product = value;
                // Product is a read-only alias of Parameter, so both names are notified and
                // bindings to either one refresh.
                NotifyOfPropertyChange(() => Product);
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        /// <summary>
        /// A plain field with no change notification; LoadDetails fills it, and it is null whenever
        /// the raw details are not a Y.
        /// </summary>
        public Y DetailsOrigin;

        public T Product
        {
            get { return Parameter; }
        }

        private string _subTitle;

        public string SubTitle
        {
            get { return _subTitle; }
            set
            {
                // string.Equals accepts nulls on either side, so clearing an already empty title
                // does nothing.
                if (string.Equals(_subTitle, value))
                    return;

                _subTitle = value;
                NotifyOfPropertyChange(() => SubTitle);
            }
        }

        private string _editNameTitle;

        /// <summary>
        /// Заголовок для кнопки редактирования
        /// </summary>
        public string EditNameTitle
        {
            get { return _editNameTitle; }
            set
            {
                if (string.Equals(_editNameTitle, value))
                    return;

                _editNameTitle = value;
                NotifyOfPropertyChange(() => EditNameTitle);
            }
        }

        private List<object> _headerItems;

        public List<object> HeaderItems
        {
            get { return _headerItems; }
            set
            {
                // List<object> uses reference equality, so a new list instance always notifies,
                // but reassigning the same instance after changing its contents does not.
                if (Equals(_headerItems, value))
                    return;

                _headerItems = value;
                NotifyOfPropertyChange(() => HeaderItems);
            }
        }

        private List<DetailsFooterItem> _footerItems;

        /// <summary>
        /// Операции по денежным средствам
        /// </summary>
        public List<DetailsFooterItem> FooterItems
        {
            get { return _footerItems; }
            set
            {
                if (Equals(_footerItems, value))
                    return;

                _footerItems = value;
                NotifyOfPropertyChange(() => FooterItems);
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The `as` cast passes null when the product does not implement IStatisticItem.
            _generalGroupsStatisticsManager.SaveAction(GeneralGroupsStatisticActionType.GroupRequest, Product as IStatisticItem);
        }

        protected override async Task LoadDetails(CancellationToken token, bool isMustUpdate = false)
        {
            // The event is sent on every call, even when the cached details are reused.
            SendProductsAnalyticsEvent("Info Show");

            // Details are fetched only the first time or when a refresh is forced; otherwise the
            // whole rebuild below is skipped.
            if (Details == null || isMustUpdate)
            {
                var newDetails = await _detailsManager.GetDetails(Product, isMustUpdate);
                Details = newDetails;
                // Holds the manager's raw object for the product next to the processed Details, so
                // subclasses can reach data specific to Y.
                DetailsOrigin = (_detailsManager.GetRawDetails(Product)) as Y;
                // Runs before the header and footer are built, so overrides of GetHeaderItems and
                // GetFooterItems can use whatever it loads.
                await LoadCustomDetails(isMustUpdate);
                // Each call builds new lists, so the HeaderItems and FooterItems setters always
                // raise change notifications.
                HeaderItems = GetHeaderItems();
                FooterItems = GetFooterItems();
                InitializeAppBar();
            }
        }

        /// <summary>
        /// Переопределяем этот метод для загрузки дополнительных данных после загрузки деталей
        /// </summary>
        protected virtual async Task LoadCustomDetails(bool isMustUpdate)
        {
            // The default is a no-op that completes at once; subclasses override it to load extra
            // data.
            await Task.FromResult(0);
        }

        /// <summary>
        /// Можно переопределить для кастомизации элементов головы
        /// по умолчанию там только ProductModel
        /// </summary>
        protected virtual List<object> GetHeaderItems()
        {
            // By default the header holds one item, the object from GetBalanceItem. If that
            // returns null, the header list is empty rather than null.
            var balance = new List<object>();

            var heaglaceItem = GetBalanceItem();
            if (heaglaceItem != null)
                balance.Add(heaglaceItem);

            return balance;
        }

        /// <summary>
        /// Override to show another object in the header. Returning null leaves the header empty.
        /// </summary>
        protected virtual object GetBalanceItem()
        {
            return Product;
        }

        protected virtual List<DetailsFooterItem> GetFooterItems()
        {
            // Returns an empty list rather than null, so the view always binds to a list.
            return new List<DetailsFooterItem>();
        }

        public virtual void PaymentFromProduct()
        {
            // The demo mode check runs before the payment parameters are built or any navigation
            // happens.
            DemoService.CheckDemoMode();

            // Opens an internal transfer with this product preselected as the source of the funds.
            var viewModel = new PayParameters()
            {
                PaymentType = PaymentFormType.Internal,
                Header = LocalizeStrings.Get("ПЕРЕВОД МЕЖДУ СВОИМИ СЧЕТАМИ"),
                FieldPrepareParameters = new FieldsPrepareParameters
                {
                    PreSelectedFromResource = this.Product.ProductId
                }
            };

            NavigationService.NavigateToViewModel<PaymentViewModel>(viewModel);
        }

        public virtual void PaymentToProduct()
        {
            DemoService.CheckDemoMode();

            SendProductsAnalyticsEvent("Add Click");

            // The same internal transfer form as PaymentFromProduct, but with this product
            // preselected as the destination.
            var viewModel = new PayParameters()
            {
                PaymentType = PaymentFormType.Internal,
                Header = LocalizeStrings.Get("ПЕРЕВОД МЕЖДУ СВОИМИ СЧЕТАМИ"),
                FieldPrepareParameters = new FieldsPrepareParameters
                {
                    PreSelectedToResource = this.Product.ProductId
                }
            };

            NavigationService.NavigateToViewModel<PaymentViewModel>(viewModel);
        }

        protected override async Task LoadOperations(CancellationToken token, bool isMustUpdate = false)
        {
            SendProductsAnalyticsEvent("Statement Show");

            // Operations are fetched only the first time or when a refresh is forced. The
            // StatementRequest statistic is saved only in that case.
            if (Operations == null || isMustUpdate)
            {
                _generalGroupsStatisticsManager.SaveAction(GeneralGroupsStatisticActionType.StatementRequest, Product as IStatisticItem);

                var result = await _detailsManager.GetOperations(this.Product, isMustUpdate);

                // If the token was cancelled during the await, the result is dropped so a late
                // response cannot overwrite Operations.
                if (!token.IsCancellationRequested)
                    Operations = result;
            }
        }

        /// <summary>
        /// The default label is localized when the field is initialized and can be replaced through
        /// the setter.
        /// </summary>
        private string _appBarButtonEditLabel = LocalizeStrings.Get("переименовать");

        /// <summary>
        /// Текст кнопки переименования в AppBar
        /// </summary>
        public string AppBarButtonEditLabel
        {
            get { return _appBarButtonEditLabel; }
            set
            {
                if (string.Equals(_appBarButtonEditLabel, value))
                    return;

                _appBarButtonEditLabel = value;
                NotifyOfPropertyChange(() => AppBarButtonEditLabel);
            }
        }

        /// <summary>
        /// This and the other app bar buttons below start collapsed and appear only when their
        /// property is set to Visible.
        /// </summary>
        private Visibility _appBarButtonEditVisibility = Visibility.Collapsed;

        /// <summary>
        /// Видимость кнопки переименования
        /// </summary>
        public Visibility AppBarButtonEditVisibility
        {
            get { return this._appBarButtonEditVisibility; }
            set
            {
                if (this._appBarButtonEditVisibility == value)
                    return;

                this._appBarButtonEditVisibility = value;
                this.NotifyOfPropertyChange(() => AppBarButtonEditVisibility);
            }
        }

        private Visibility _appBarButtonRefreshVisibility = Visibility.Collapsed;

        /// <summary>
        /// Видимость кнопки обновления
        /// </summary>
        public Visibility AppBarButtonRefreshVisibility
        {
            get { return _appBarButtonRefreshVisibility; }
            set
            {
                if (_appBarButtonRefreshVisibility == value)
                    return;

                _appBarButtonRefreshVisibility = value;
                NotifyOfPropertyChange(() => AppBarButtonRefreshVisibility);
            }
        }

        private Visibility _appBarButtonBankDetailsVisibility = Visibility.Collapsed;

        /// <summary>
        /// Видимость кнопки просмотра информации о банке
        /// </summary>
        public Visibility AppBarButtonBankDetailsVisibility
        {
            get { return this._appBarButtonBankDetailsVisibility; }
            set
            {
                if (this._appBarButtonBankDetailsVisibility == value)
                    return;

                this._appBarButtonBankDetailsVisibility = value;
                this.NotifyOfPropertyChange(() => AppBarButtonBankDetailsVisibility);
            }
        }

        private Visibility _appBarButtonPercentChangeVisibility = Visibility.Collapsed;

        /// <summary>
        /// Видимость кнопки сменить % по вкладу
        /// </summary>
        public Visibility AppBarButtonPercentChangeVisibility
        {
            get { return this._appBarButtonPercentChangeVisibility; }
            set
            {
                if (this._appBarButtonPercentChangeVisibility == value)
                    return;

                this._appBarButtonPercentChangeVisibility = value;
                this.NotifyOfPropertyChange(() => AppBarButtonPercentChangeVisibility);
            }
        }

        private Visibility _appBarButtonBlockCardVisibility = Visibility.Collapsed;

        /// <summary>
        /// Видимость кнопки 'Заблокировать карту'
        /// </summary>
        public Visibility AppBarButtonBlockCardVisibility
        {
            get { return this._appBarButtonBlockCardVisibility; }
            set
            {
                if (this._appBarButtonBlockCardVisibility == value)
                    return;

                this._appBarButtonBlockCardVisibility = value;
                this.NotifyOfPropertyChange(() => AppBarButtonBlockCardVisibility);
            }
        }

        private Visibility _appBarButtonBlockedCardInfoVisibility = Visibility.Collapsed;

        /// <summary>
        /// Видимость кнопки 'Что делать если карта заблокирована'
        /// </summary>
        public Visibility AppBarButtonBlockedCardInfoVisibility
        {
            get { return this._appBarButtonBlockedCardInfoVisibility; }
            set
            {
                if (this._appBarButtonBlockedCardInfoVisibility == value)
                    return;

                this._appBarButtonBlockedCardInfoVisibility = value;
                this.NotifyOfPropertyChange(() => AppBarButtonBlockedCardInfoVisibility);
            }
        }

        private Visibility _appBarButtonCreateTargetVisibility = Visibility.Collapsed;

        /// <summary>
        /// Видимость кнопки создания нового накопления
        /// </summary>
        public Visibility AppBarButtonCreateTargetVisibility
        {
            get { return _appBarButtonCreateTargetVisibility; }
            set
            {
                if (_appBarButtonCreateTargetVisibility == value)
                    return;

                _appBarButtonCreateTargetVisibility = value;
                NotifyOfPropertyChange(() => AppBarButtonCreateTargetVisibility);
            }
        }

        /// <summary>
        /// Нажатие кнопки переименования продукта
        /// </summary>
        public async virtual void AppBarButtonEditClick()
        {
            DemoService.CheckDemoMode();

            SendProductsAnalyticsEvent("Rename Click");

            // Opens the rename dialog with the current product passed in as its Product, and waits
            // for the dialog to finish.
            await _windowsManager.ForViewModel<ProductRenameViewModel>()
                .WithParam(vm => vm.Product, this.Product)
                .ShowAsync();
        }

        /// <summary>
        /// Обновление текущего продукта
        /// </summary>
        public async void AppBarButtonRefreshClick()
        {
            SendProductsAnalyticsEvent("Refresh Click");

            // Load is passed true, and nothing is awaited here, so the handler returns without
            // waiting for the reload.
            this.Load(true);
        }

        public async void AppBarButtonBankDetailClick()
        {
            DemoService.CheckDemoMode();

            SendProductsAnalyticsEvent("Requisites Click");

            // The product itself is the navigation parameter for the bank details page.
            NavigationService.NavigateToViewModel<BankDetailsViewModel>(this.Product);
        }

        protected void SendProductsAnalyticsEvent(string action)
        {
            // The event name is the product type's analytics string, a space, then the action. For
            // example, if that string were "Card", "Refresh Click" would produce "Card Refresh
            // Click". Product must be set before LoadDetails, LoadOperations or any button handler
            // runs, because ProductType is read from it.
            AnalyticsManager.SendEvent($"{Product.ProductType.ToAnalyticsString()} {action}");
        }
    }
}
