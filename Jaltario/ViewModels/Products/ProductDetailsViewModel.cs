/*
 * Abstract base for product detail screens that show data in pivot tabs. The constructor resolves
 * every service from the Caliburn.Micro IoC container and creates an empty tab collection. On
 * initialization, the subclass first fills that collection through AddPivotItem and then prepares
 * the view. Whenever a tab needs data, LoadPivotItemData reads the selected tab's type and calls
 * the matching abstract loader through AddTask, which supplies the cancellation token. The loaders
 * are expected to publish their results through the Details and Operations properties, which raise
 * change notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Jaltario.Core.Interfaces;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Core;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Pages.Products;
using Jaltario.GeneralGroups;
using Jaltario.Payments;
using IoC = Caliburn.Micro.IoC;

namespace Jaltario.ViewModels.Products
{
    /// <summary>
    /// Детали продукта: карта, счет, кредит
    /// </summary>
    public abstract class ProductDetailsViewModel : PopupLoadingViewModel
    {
        #region (fields)

        /// <summary>
        /// Менеджер загрузки данных
        /// </summary>
        protected readonly IProductDetailsManager _detailsManager;

        /// <summary>
        /// Сервис статусных сообщений
        /// </summary>
        protected readonly IStatusMessageService _statusMessageService;

        /// <summary>
        /// Менеджер ресурсов
        /// </summary>
        protected readonly IResourcesManager _resourcesManager;

        /// <summary>
        /// Сервис диалоговых сообщений
        /// </summary>
        protected readonly IMessageDialogService _messageDialogService;

        /// <summary>
        /// Конфигурации приложения
        /// </summary>
        protected readonly IAppConfigurations _appConfigurations;

        /// <summary>
        /// Сервис информации о возможностях приложения
        /// </summary>
        protected readonly ICapabilitiesService _capabilitiesService;

        /// <summary>
        /// Расширенный FilePicker
        /// </summary>
        protected readonly IExtendedFilePickerService _extendedFilePickerService;

        /// <summary>
        /// Менеджер окон
        /// </summary>
        protected readonly IWindowManager _windowsManager;

        /// <summary>
        /// Сервис для операций с платежами
        /// </summary>
        protected readonly IPayService _payService;

        /// <summary>
        /// Менеджер КСВ
        /// </summary>
        protected readonly IGeneralGroupsStatisticsManager _generalGroupsStatisticsManager;

        #endregion

        #region (construct dispose)

        /// <summary>
        /// Конструктор
        /// </summary>
        protected ProductDetailsViewModel()
        {
            // The container is read during construction, so every one of these services must
            // already be registered before a derived view model is created.
            _detailsManager = IoC.Get<IProductDetailsManager>();
            _statusMessageService = IoC.Get<IStatusMessageService>();
            _resourcesManager = IoC.Get<IResourcesManager>();
            _messageDialogService = IoC.Get<IMessageDialogService>();
            _appConfigurations = IoC.Get<IAppConfigurations>();
            _capabilitiesService = IoC.Get<ICapabilitiesService>();
            _extendedFilePickerService = IoC.Get<IExtendedFilePickerService>();
            _windowsManager = IoC.Get<IWindowManager>();
            _payService = IoC.Get<IPayService>();
            _generalGroupsStatisticsManager = IoC.Get<IGeneralGroupsStatisticsManager>();

            // The collection is created here, before OnInitialize runs, so that AddPivotItem calls
            // made from InitializePivotItems have a collection to add to.
            PivotItems = new ObservableCollection<ProductDetailsPivotItemViewModel>();
        }

        protected override void OnInitialize()
        {
            // Tabs are built before SetupView so that SetupView can rely on PivotItems already
            // being filled.
            InitializePivotItems();
            SetupView();
        }

        #endregion

        #region (AppBar)

        /// <summary>
        /// Действие кнопки обновить
        /// </summary>
        public async void AppBarButtonRefresh()
        {
            // Passing true makes the loader for the current tab reload its data even if it already
            // holds some.
            LoadPivotItemData(true);
        }
        #endregion

        #region (properties)

        private ProductDetailsState _state;
        /// <summary>
        /// Состояние вьюмодели продукта
        /// </summary>
        public ProductDetailsState State
        {
            get { return _state; }
            set
            {
                // Assigning the current value again returns early, so bound views are not notified
                // without a change.
                if (_state == value)
                    return;
                _state = value;
                NotifyOfPropertyChange(() => State);
            }
        }

        /// <summary>
        /// Starts at 0, so the first added tab is treated as selected until the view changes the
        /// index.
        /// </summary>
        private int _pivotSelectedIndex;
        /// <summary>
        /// Индекс выбранного элемента
        /// </summary>
        public int PivotSelectedIndex
        {
            get { return _pivotSelectedIndex; }
            set
            {
                if (_pivotSelectedIndex == value)
                    return;
                _pivotSelectedIndex = value;
                NotifyOfPropertyChange(() => PivotSelectedIndex);
            }
        }

        private ObservableCollection<ProductDetailsPivotItemViewModel> _pivotItems;
        /// <summary>
        /// Список элементов инициализации
        /// </summary>
        public ObservableCollection<ProductDetailsPivotItemViewModel> PivotItems
        {
            get { return _pivotItems; }
            set
            {
                // Equals falls back to reference comparison for collections, so assigning the same
                // instance again raises no notification.
                if (Equals(_pivotItems, value))
                    return;
                _pivotItems = value;
                NotifyOfPropertyChange(() => PivotItems);
            }
        }

        /// <summary>
        /// Детально продукта
        /// </summary>
        private List<string> _details;
        public List<string> Details
        {
            get { return _details; }
            set
            {
                // List<string> compares by reference, so changing the existing list in place and
                // reassigning it does not notify the view; a new list instance must be assigned to
                // refresh the binding.
                if (Equals(_details, value))
                    return;
                _details = value;
                NotifyOfPropertyChange(() => Details);
            }
        }

        /// <summary>
        /// Операции по продукту
        /// </summary>
        private List<ProductOperationViewModel> _operations;
        public List<ProductOperationViewModel> Operations
        {
            get { return _operations; }
            set
            {
                // As with Details, only a different list instance triggers NotifyOfPropertyChange.
                if (Equals(_operations, value))
                    return;
                _operations = value;
                NotifyOfPropertyChange(() => Operations);
            }
        }

        #endregion

        #region (methods)

        /// <summary>
        /// Установка списка элементов PIVOT
        /// </summary>
        protected abstract void InitializePivotItems();

        /// <summary>
        /// Первичное обновление информации на форме
        /// </summary>
        protected abstract void SetupView();

        /// <summary>
        /// Инициализация AppBar
        /// </summary>
        protected abstract void InitializeAppBar();

        /// <summary>
        /// Асинхронная загрузка детальной информации
        /// </summary>
        /// <param name="token">Токен</param>
        /// <param name="isMustUpdate">Обновлять данные в любом случае</param>
        protected abstract Task LoadDetails(System.Threading.CancellationToken token, bool isMustUpdate = false);

        /// <summary>
        /// Асинхронная загрузка операций по продукту
        /// </summary>
        /// <param name="token">Токен</param>
        /// <param name="isMustUpdate">Обновлять данные в любом случае</param>
        protected abstract Task LoadOperations(System.Threading.CancellationToken token, bool isMustUpdate = false);

        /// <summary>
        /// Асинхронная загрузка текущего элемента
        /// </summary>
        /// <param name="isMustUpdate">Обновлять данные в любом случае</param>
        public async void LoadPivotItemData(bool isMustUpdate = false)
        {
            // Skips loading when there are no tabs yet or the selected slot holds null;
            // PivotSelectedIndex is expected to lie between 0 and Count - 1 when this runs.
            if (PivotItems != null && PivotItems.Count != 0 && PivotItems[PivotSelectedIndex] != null)
            {
                // Selects the loader by the tab's type. For example, with tabs [Details,
                // Operations] and PivotSelectedIndex 1, the Operations case calls
                // LoadOperations(t, isMustUpdate).
                switch (PivotItems[PivotSelectedIndex].Type)
                {
                    case ProductDetailsPivotItemType.Details:
                    // Debt tabs share the Details loader, so a single LoadDetails call serves both
                    // tab types. Any other tab type matches no case, and nothing is loaded.
                    case ProductDetailsPivotItemType.Debt:
                        // AddTask provides the token t, and isMustUpdate is captured by the lambda
                        // and passed through unchanged.
                        await AddTask((t) => LoadDetails(t, isMustUpdate));
                        break;
                    case ProductDetailsPivotItemType.Operations:
                        await AddTask((t) => LoadOperations(t, isMustUpdate));
                        break;
                }
            }
        }

        /// <summary>
        /// Called by subclasses, normally from InitializePivotItems. A header left null gives a tab
        /// with no header text.
        /// </summary>
        protected void AddPivotItem(ProductDetailsPivotItemType type, string header = null)
        {
            PivotItems.Add(new ProductDetailsPivotItemViewModel
            {
                Header = header,
                Type = type,
                Content = this
            });
        }
        #endregion
    }
}
