/*
 * Builds the app's Caliburn.Micro dependency container and fills it with services and view models.
 * Create makes a WinRT container with the platform services and a shared ICleaningManager.
 * ConfigureSingletons registers app-wide services, and ConfigurePages registers screens and flow
 * services, some of them keyed by an enum member name. ConfigureTutorials and
 * ConfigureGeneralGroups resolve singletons and fill them with items, so they need
 * ConfigureSingletons to have run first. The local Singleton and Instance overloads at the bottom
 * wrap Caliburn's methods and report each registration to the container's ICleaningManager, which
 * is the state all these methods share.
 */
#region

using Caliburn.Micro;
using Jaltario.Alf;
using Jaltario.AutoPayments;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Db;
using Jaltario.Common.Image;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Manager;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Profile;
using Jaltario.Common.Services;
using Jaltario.Common.Tutorial;
using Jaltario.Common.Utils;
using Jaltario.Contacts;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;
using Jaltario.Core.Validation.Manager;
using Jaltario.Crowdgifting;
using Jaltario.DepositOpening;
using Jaltario.Fraud;
using Jaltario.GeneralGroups;
using Jaltario.Gosuslugi;
using Jaltario.Ima;
using Jaltario.LoanOffers;
using Jaltario.Map;
using Jaltario.Mail;
using Jaltario.Messenger;
using Jaltario.MessengerNew;
using Jaltario.MobileBank;
using Jaltario.Payments;
using Jaltario.Personalization;
using Jaltario.Pages;
using Jaltario.Pages.Alf;
using Jaltario.Pages.Menu;
using Jaltario.Pages.MessengerNew;
using Jaltario.Pages.Payments.P2PTransfer;
using Jaltario.P2PTransfer;
using Jaltario.Pages.Tutorials;
using Jaltario.Promotion;
using Jaltario.RequestManagers.Erib;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Search;
using Jaltario.ServicePayment;
using Jaltario.ViewModels.Showcase;
using Jaltario.Stands;
using Jaltario.Stands.Erib;
using Jaltario.Stands.Ufs;
using Jaltario.Suggestions;
using Jaltario.Telecom;
using Jaltario.TemplatePayment;
using Jaltario.Thanks;
using Jaltario.Utils;
using Jaltario.ViewModels;
using Jaltario.ViewModels.Alf;
using Jaltario.ViewModels.Auth;
using Jaltario.ViewModels.LoanCardOffer;
using Jaltario.ViewModels.MessengerNew;
using Jaltario.ViewModels.Other;
using Jaltario.ViewModels.Partners;
using Jaltario.ViewModels.Payments;
using Jaltario.ViewModels.Payments.AutoPayment;
using Jaltario.ViewModels.Payments.Bill;
using Jaltario.ViewModels.Payments.Crowdgifting;
using Jaltario.ViewModels.Payments.DepositOpening;
using Jaltario.ViewModels.Payments.Ima;
using Jaltario.ViewModels.Payments.InternalPayment;
using Jaltario.ViewModels.Payments.P2PTransfer;
using Jaltario.ViewModels.Payments.ServicesPayment;
using Jaltario.ViewModels.Payments.ServicesPaymentRecommended;
using Jaltario.ViewModels.Payments.Targets;
using Jaltario.ViewModels.Payments.Template;
using Jaltario.ViewModels.Products;
using Jaltario.ViewModels.Profile;
using Jaltario.ViewModels.Promotion;
using Jaltario.ViewModels.Search;
using Jaltario.ViewModels.Telecom;
using Jaltario.ViewModels.Tutorials;
using Jaltario.ViewModels.Workflow;
using Jaltario.ViewModels.Workflow.Screens;
using Windows.UI.Xaml.Controls;
using Jaltario.ViewModels.Gosuslugi;
using Windows.UI.Xaml;
using Jaltario.ViewModels.Map;
using Jaltario.ViewModels.Messenger;
using Jaltario.Workflow;
using Jaltario.Api.Common.Managers;

#endregion

namespace Jaltario
{
    /// <summary>
    ///     Инициализация WINRT контейнера
    /// </summary>
    public static class ContainerHelper
    {
        /// <summary>
        ///     Создание контейнера
        /// </summary>
        /// <returns>Контейнер</returns>
        public static SimpleContainer Create()
        {
            // WinRTContainer is Caliburn's WinRT subclass of SimpleContainer. Returning it as the
            // base type lets the extension methods below be chained on the result.
            var container = new WinRTContainer();

            // Registers Caliburn's standard WinRT services before any app registration is added.
            container.RegisterWinRTServices();
            container.RegisterSharingService();

            // Registers the cleaning manager under the null key. That is the key the local
            // Singleton and Instance overloads look up by default, so they find this object and
            // don't create their own. RegisterInstance is called directly, not through the local
            // Instance overload, so the manager is never added to its own list.
            container.RegisterInstance(typeof(ICleaningManager), null, new CleaningManager());

            return container;
        }

        /// <summary>
        ///     Регистрация сингтоны
        /// </summary>
        public static SimpleContainer ConfigureSingletons(this SimpleContainer container)
        {
            // services
            container.Instance<IMessageDialogService>(new MessageDialogService());

            // !!! init StorageFilesService before any instances which use him
            var storageFilesService = new StorageFilesService();
            // Unlike the Singleton registrations below, this object is built right away, so it
            // exists before any service that is later built with it.
            container.Instance<IStorageFilesService>(storageFilesService);
            // The same object is registered under two interfaces, so both resolve to one instance.
            // It is also passed to ICleaningManager.AddObject twice, once per call.
            container.Instance<IFilesService>(storageFilesService);

            // Goes to the local Singleton overload: Caliburn registers the type, then the pair is
            // recorded in the cleaning manager. Caliburn builds a singleton on its first request
            // and caches it, so registration order in this method doesn't decide when services are
            // constructed.
            container.Singleton<ICapabilitiesService, CapabilitiesService>();

            // db
            container.Singleton<IDatabaseManager, DatabaseManager>();
            container.Singleton<IPushDataSource, PushDataSource>();
            // The interface and class are named by their full Jaltario.Push path instead of
            // through a using directive.
            container.Singleton<Jaltario.Push.ILocalPushDataSource, Jaltario.Push.LocalPushDataSource>();
            container.Singleton<IPhoneNumbersDataSource, PhoneNumbersDataSource>();

            container.Singleton<ICrowdgiftingDataSource, CrowdgiftingDataSource>();

            // Database add image storage
            container.Singleton<IImagesDataSource, ImagesDataSource>();
            container.Singleton<ITemplateUsageCounterDataSource, TemplateUsageCounterDataSource>();
            container.Singleton<ITutorialDataSource, TutorialDataSource>();
            container.Singleton<IHintedFieldsDataSource, HintedFieldsDataSource>();
            container.Singleton<IClusterDimensionsDataSource, ClusterDimensionsDataSource>();

            // core
            container.Singleton<INetworkService, NetworkService>();
            container.Singleton<IPayService, PayService>();
            container.Singleton<IEribStandsFactory, EribStandsFactory>();
            container.Singleton<IUfsStandsFactory, UfsStandsFactory>();

            container.Singleton<IUfsAuthService, UfsAuthService>();
            container.Singleton<IAppSettings, AppSettings>();
            container.Singleton<IAppConfigurations, AppConfigurations>();
            container.Singleton<IGeoInfoService, GeoInfoService>();

            // Статус-сообщения
            container.Singleton<IStatusMessageService, StatusMessageService>();
            container.Singleton<IMessagesManager, MessagesManager>();


            // Настройки пользователя
            container.Singleton<IUserSettings, UserSettings>();
            container.Singleton<ISecureUserSettings, SecureUserSettings>();

            // Общие группы
            container.Singleton<IGeneralGroupsSettings, GeneralGroupsSettings>();

            // Конфигурации пользователя (лимиты, подстановки)
            container.Singleton<IUserConfigurations, UserConfigurations>();

            // Информация о приложении
            container.Singleton<IAppInfo, AppInfo>();

            // запросы
            container.Singleton<IEribRequestManager, EribRequestManager>();
            container.Singleton<IAnalyticsManager, AnalyticsManager>();
            

            // Аутентификация
            container.Singleton<IAuthRequestManager, AuthRequestManager>();
            container.Singleton<IAuthService, AuthService>();

            // Обновлятор курсов
            container.Singleton<IRateManager, RatesManager>();

            // Продукты
            container.Singleton<IProductsManager, ProductsManager>();
            // Qualified with Common.Managers so the names resolve to that namespace's types, even
            // though many namespaces are imported.
            container.Singleton<Common.Managers.IProductDetailsManager, Common.Managers.ProductDetailsManager>();

            // Контакты
            container.Singleton<IContactsManager, ContactsManager>();

            // Информация о клиенте
            container.Singleton<IProfileManager, ProfileManager>();

            // Открытие вклада
            container.Singleton<IDepositOpeningManager, DepositOpeningManager>();

            // Промо-коды для вкладов
            container.Singleton<IPromoCodeManager, PromoCodeManager>();

            // Менеджик настроек устройства (например, PUSH)
            container.Singleton<ISystemComponentsManager, SystemComponentsManager>();
            container.Singleton<IResourcesManager, ResourcesManager>();

            // История
            container.Singleton<IHistoryManager, HistoryManager>();

            // ALF
            container.Singleton<IAlfManager, AlfManager>();

            // Изображения, получаемые с сервера
            container.Singleton<IImageManager, ImageManager>();

            // Сервис загрузки
            container.Singleton<ILoadingService, LoadingService>();

            // Платежи
            container.Singleton<IServicePaymentManager, ServicePaymentManager>();

            // Менеджик настроек пользователя
            container.Singleton<IStorageSettingsServiceFabric, StorageSettingsServiceFabric>();

            // Внутренние переводы
            container.Singleton<IInternalContactsManager, InternalContactsManager>();

            // Сообщения
            container.Singleton<IMailManager, MailManager>();

            //шаблоны для платежей 
            container.Singleton<Jaltario.TemplatePayment.ITemplatesManager, TemplatesManager>();

            //автоплатежи 
            container.Singleton<IAutoPaymentManager, AutoPaymentManager>();

            // Звонки в контекстно-зависимое меню
            container.Singleton<ICallToJaltarioService, CallToJaltarioService>();

            //Фрод мониторинг
            container.Singleton<IFraudManager, FraudManager>();

            //ИМА
            container.Singleton<IImaManager, ImaManager>();

            container.Singleton<ISessionTimer, SessionTimer>();

            // Qualified as Common.IWindowManager so the Jaltario.Common types are bound, whatever
            // other type of that name the imported namespaces hold.
            container.Singleton<Common.IWindowManager, Common.WindowManager>();
            container.Singleton<IPushManager, PushManager>();
            container.Singleton<IPushService, PushService>();

            // Карта
            container.Singleton<IMapRequestManager, MapRequestManager>();
            container.Singleton<IMapManager, MapManager>();

            // Перевод другу
            container.Singleton<IP2PTransferManager, P2PTransferManager>();

            // UFS
            container.Singleton<IUfsRequestManager, UfsRequestManager>();

            container.Singleton<IDemoService, DemoService>();

            // Чат с оператором
            container.Singleton<IMessengerManager, MessengerManager>();
            container.Singleton<IMessengerManagerNew, MessengerManagerNew>();

            // Краудгифтинг
            container.Singleton<ICrowdgiftingManager, CrowdgiftingManager>();

            // Заказ кредитки
            container.Singleton<ILoanCardOfferManager, LoanCardOfferManager>();

            //Получение целей
            container.Singleton<ITargetsManager, TargetsManager>();

            //Получение поставщиков для рекомендованных платежей
            container.Singleton<IServicesPaymentRecommendedManager, ServicesPaymentRecommendedManager>();

            // Обучение (tutorial)
            container.Singleton<ITutorialService, TutorialService>();

            // Открытие файла пользователем
            container.Singleton<IExtendedFilePickerService, ExtendedFilePickerService>();

            container.Singleton<IMobileBankRequestManager, MobileBankRequestManager>();
            container.Singleton<IMobileBankManager, MobileBankManager>();

            container.Singleton<IUnAuthTimerManager, UnAuthTimerManager>();
            container.Singleton<IPromotionManager, PromotionManager>();

            // Следующие действия
            container.Singleton<INextBestActionManager, NextBestActionManager>();

            // Банковские услуги
            container.Singleton<IBankServicesManager, BankServicesManager>();

            // Фильтр
            container.Singleton<IHistoryFilterService, HistoryFilterService>();

            container.Singleton<ISearchManager, SearchManager>();

            // Кластера
            container.Singleton<IClusterManager, ClusterManager>();

            // Менеджер общих групп
            container.Singleton<IGeneralGroupsManager, GeneralGroupsManager>();

            // Статистика общих групп
            container.Singleton<IGeneralGroupsStatisticsManager, GeneralGroupsStatisticsManager>();
            
            // Источник данных
            container.Singleton<IStatisticsDataSource, StatisticsDataSource>();
            
            // Благодарности
            container.Singleton<IThanksRequestManager, ThanksRequestManager>();

            // Returning the container lets calls chain, as in
            // container.ConfigureSingletons().ConfigurePages().
            return container;
        }

        /// <summary>
        ///     Конфигурация экранов
        /// </summary>
        public static SimpleContainer ConfigurePages(this SimpleContainer container)
        {
            // PerRequest isn't redefined in this class, so Caliburn's own extension is used. Each
            // resolution builds a new view model, and these registrations are not reported to the
            // cleaning manager.
            container.PerRequest<MainViewModel>();
            container.PerRequest<RegistrationViewModel>();
            container.PerRequest<SelfRegistrationViewModel>();
            container.PerRequest<MenuViewModel>();
            container.PerRequest<PaymentsListViewModel>();
            container.PerRequest<HistoryViewModel>();
            container.PerRequest<RatesViewModel>();
            container.PerRequest<Pages.Menu.GeneralViewModel>();
            container.PerRequest<Pages.Menu.PersonalizedGeneralViewModel>();
            container.PerRequest<Pages.Menu.OneCardGeneralViewModel>();
            container.PerRequest<Pages.Menu.Controls.BannerInfoViewModel>();
            container.PerRequest<DepositOpeningViewModel>();
            container.PerRequest<PromoActivationViewModel>();
            container.PerRequest<PaymentViewModel>();
            container.PerRequest<SelectPaymentViewModel>();
            container.PerRequest<DepositInfoViewModel>();
            container.PerRequest<LoadingViewModel>();
            container.PerRequest<ViewModels.Menu.DemoViewModel>();
            container.PerRequest<DashboardViewModel>();
            container.PerRequest<MyFinancesViewModel>();
            container.PerRequest<ProductsListViewModel>();
            container.PerRequest<AlfViewModel>();
            container.PerRequest<AlfOperationsViewModel>();
            container.PerRequest<UserCategoriesViewModel>();
            container.PerRequest<Pages.Alf.CreateCategoryViewModel>();
            container.PerRequest<ProfileViewModel>();
            container.PerRequest<TemplatesListViewModel>();
            container.PerRequest<PushListViewModel>();
            container.PerRequest<BeforLoginedSettingsViewModel>();
            container.PerRequest<LoginedSettingsViewModel>();
            // Keyed registrations share the service type ProductDetailsViewModel and differ by the
            // enum member's name. For example, GetInstance(typeof(ProductDetailsViewModel),
            // ProductType.Card.ToString()) finds the key "Card" and returns a new
            // CardDetailsViewModel, while "Loan" gives a LoanDetailsViewModel.
            container.PerRequest<ProductDetailsViewModel, CardDetailsViewModel>(ProductType.Card.ToString());
            container.PerRequest<ProductDetailsViewModel, AccountDetailsViewModel>(ProductType.Account.ToString());
            container.PerRequest<ProductDetailsViewModel, LoanDetailsViewModel>(ProductType.Loan.ToString());
            container.PerRequest<ProductDetailsViewModel, ImaDetailsViewModel>(ProductType.Ima.ToString());
            container.PerRequest<ProductDetailsViewModel, TargetDetailsViewModel>(ProductType.Target.ToString());
            container.PerRequest<ProductRenameViewModel>();
            container.PerRequest<MobileBankViewModel>();
            container.PerRequest<Jaltario.ViewModels.Mail.MailViewModel>();
            container.PerRequest<Jaltario.ViewModels.Mail.InboxMailViewModel>();
            container.PerRequest<Jaltario.ViewModels.Mail.SendMailViewModel>();
            container.PerRequest<Jaltario.ViewModels.Mail.DraftMailViewModel>();
            container.PerRequest<Jaltario.ViewModels.Mail.ViewMailViewModel>();
            container.PerRequest<Jaltario.ViewModels.Mail.NewMailViewModel>();

            container.PerRequest<ServicesPaymentViewModel>();
            container.PerRequest<BarcodeReaderViewModel>();
            container.PerRequest<BankDetailsViewModel>();
            container.PerRequest<WelcomeSettingsViewModel>();
            container.PerRequest<RegionsListViewModel>();
            container.PerRequest<AboutViewModel>();
            container.PerRequest<SelectPhoneViewModel>();

            container.PerRequest<AutoPaymentsViewModel>();
            container.PerRequest<AutopaymentDetailsViewModel>();

            container.PerRequest<P2PTransferFirstStepViewModel>();
            container.PerRequest<P2PTransferAccountViewModel>();

            container.PerRequest<SelectImaTypeViewModel>();
            container.PerRequest<ImaOfficeChoiceViewModel>();
            container.PerRequest<ImaBuySellViewModel>();

            container.PerRequest<BuySellCurrencyViewModel>();
            container.PerRequest<RecommendedCategoriesViewModel>();
            container.PerRequest<RecommendedProvidersViewModel>();

            // Карта
            container.PerRequest<MapViewModel, MapViewModel>(MapViewModelNavigationType.Base.ToString());
            container.PerRequest<MapViewModel, SelectOfficeMapViewModel>(MapViewModelNavigationType.LoanCardOffer.ToString());

            //P2P
            container.PerRequest<SelectBankViewModel>();

            //партнеры
            container.PerRequest<PartnersViewModel>();
            container.PerRequest<PartnerMapViewModel>();
            container.PerRequest<CategoryListViewModel>();

            // Платежи и переводы
            container.PerRequest<SearchServiceViewModel>();
            container.PerRequest<SearchHistoryViewModel>();

            // Регионы
            container.PerRequest<RegionsViewModel>();

            // Долговая нагрузка
            container.PerRequest<DebtDetailsHelpViewModel>();

            // Цели
            container.PerRequest<SelectTargetTypeViewModel>();
            container.PerRequest<TargetCreatingViewModel>();
            container.PerRequest<TermsViewModel>();
            container.PerRequest<AccountTermsViewModel>();
            container.PerRequest<TargetStatusViewModel>();

            // Документы по платежам
            container.PerRequest<PaymentBillViewModel>();

            container.PerRequest<CrowdgiftingViewModel>();
            container.PerRequest<Jaltario.ViewModels.LoanCardOffer.LoanCardOfferDetailsViewModel>();
            container.PerRequest<CreateCrowdgiftingViewModel>();
            container.PerRequest<CrowdgiftingMiddleStepViewModel>();
            container.PerRequest<IncomingDetailsCrowdgiftingViewModel>();
            container.PerRequest<OutgoingDetailsCrowdgiftingViewModel>();
            container.PerRequest<CreateCrowdgiftingSecondViewModel>();

            //Jaltario.Messenger
            container.Singleton<IChatMessagesDataSource, ChatMessagesDataSource>();
            container.Singleton<IMessengerRequestManager, MessengerRequestManager>();
            // The registrator and analytics are per request, so each resolution gets its own
            // object, while the data source and request manager above are shared.
            container.PerRequest<IMessengerChatRegistrator, MessengerChatRegistrator>();
            container.PerRequest<IMessengerAnalytics, MessengerAnalytics>();
            container.PerRequest<MessengerViewModel>();
            container.PerRequest<RatingViewModel>();
            //Jaltario.MessengerNew
            container.Singleton<IMessengerRequestManagerNew, MessengerRequestManagerNew>();
            container.Singleton<IMessengerMessagesDataSource, MessengerMessagesDataSource>();
            // A new WebSocketsService is built on every resolution, since it is registered per
            // request, not as a singleton.
            container.PerRequest<IWebSocketsService, Common.WebSocketsService>();
            container.PerRequest<MessengerNewViewModel>();
            container.PerRequest<RatingNewViewModel>();

            //Сценарий
            container.PerRequest<IWorkflowService, WorkflowService>();
            container.PerRequest<IWorkflowConverter, WorkflowConverter>();
            container.PerRequest<IWorkflowScreenFactory, WorkflowScreenFactory>();
            container.PerRequest<IWorkflowRequestManager, WorkflowRequestManager>();
            container.PerRequest<WorkflowScreenViewModel>();
            container.PerRequest<WorkflowViewModel>();

            // Telecom managers are app-wide singletons registered through the local overload, so
            // the cleaning manager records them too.
            container.Singleton<Telecom.ITelecomManager, Telecom.TelecomManager>();
            container.Singleton<Telecom.ITelecomRequestManager, Telecom.TelecomRequestManager>();
            // TelecomInfoViewModel resolves by TelecomState name: the key "Client" gives
            // TelecomInfoClientViewModel and "NonClient" gives TelecomInfoNonClientViewModel.
            container.PerRequest<TelecomInfoViewModel, TelecomInfoClientViewModel>(TelecomState.Client.ToString());
            container.PerRequest<TelecomInfoViewModel, TelecomInfoNonClientViewModel>(TelecomState.NonClient.ToString());

            container.PerRequest<CropViewModel>();

            container.PerRequest<PromoViewModel>();
            container.PerRequest<ListDraftsViewModel>();
            // The common Gosuslugi manager is unkeyed. The next two registrations pick an
            // IGosuslugiRequestManager by FlowType name, such as "Statement" for
            // GosPensionStatementRequestManager.
            container.PerRequest<ICommonGosuslugiRequestManager, CommonGosuslugiRequestManager>();
            container.PerRequest<IGosuslugiRequestManager, GosPensionTransferRequestManager>(FlowType.Type.ToString());
            container.PerRequest<IGosuslugiRequestManager, GosPensionStatementRequestManager>(FlowType.Statement.ToString());

            // Suggestions share one instance. A new validation manager is built for each
            // resolution.
            container.Singleton<ISuggestionsRequestManager, SuggestionsRequestManager>();
            container.PerRequest<IValidationManager, ValidationManager>();

            container.PerRequest<PromotionBarcodeViewModel>();
            container.PerRequest<PromotionFailBarcodeViewModel>();

            container.PerRequest<Jaltario.ViewModels.Promotion.PromotionRegistrationViewModel>();

            container.PerRequest<ShowcaseMainViewModel>();

            container.PerRequest<StatusMessageViewModel>();

            // Returned for chaining, like the other configuration methods.
            return container;
        }

        /// <summary>
        /// Needs ITutorialService already registered, as it is in ConfigureSingletons. It is a
        /// singleton, so the tutorial service resolved here is the same object the rest of the app
        /// gets later, and the registrations made on it remain in effect afterwards.
        /// </summary>
        public static SimpleContainer ConfigureTutorials(this SimpleContainer container)
        {
            var tutorialService = container.GetInstance<ITutorialService>();
            // The helper registers view model types both in the container and with the tutorial
            // service. View types, as on the lines that follow, are only registered with the
            // tutorial service and not with the container.
            RegistrateTutorialViewModel<AnalyticsAgreementTutorialViewModel>(tutorialService, container);
            RegistrateTutorialViewModel<InstantMoneyTransferTutorialViewModel>(tutorialService, container);
            tutorialService.RegistrateTutorialView<GoalTutorialView>();
            tutorialService.RegistrateTutorialView<PushTutorialView>();
            tutorialService.RegistrateTutorialView<ServicePaymentTutorialView>();
            RegistrateTutorialViewModel<MobileBankTutorialViewModel>(tutorialService, container);
            
            return container;
        }


        /// <summary>
        /// Resolves the singleton IGeneralGroupsManager registered in ConfigureSingletons, so that
        /// method must run first. The groups are only registered with the manager, not with the
        /// container.
        /// </summary>
        public static SimpleContainer ConfigureGeneralGroups(this SimpleContainer container)
        {
            var generalGroupsManager = container.GetInstance<IGeneralGroupsManager>();

            // регистрация следующие действия
            generalGroupsManager.RegistrateGroup<NextBestActionGroup>();            
            // Each group type is registered with the manager by its generic type argument. No
            // instances are created in this method.
            generalGroupsManager.RegistrateGroup<CardsGroup>();
            generalGroupsManager.RegistrateGroup<OneCardGroup>();
            generalGroupsManager.RegistrateGroup<AccountsGroup>();
            generalGroupsManager.RegistrateGroup<ImaGroup>();            
            generalGroupsManager.RegistrateGroup<LoanGroup>();
            generalGroupsManager.RegistrateGroup<TargetsGroup>();            
            generalGroupsManager.RegistrateGroup<TelecomGroup>();
            generalGroupsManager.RegistrateGroup<RatesGroupViewModel>();            
            generalGroupsManager.RegistrateGroup<BannersGroup>();            
            generalGroupsManager.RegistrateGroup<BankServicesGroup>();

            return container;
        }

        /// <summary>
        /// The constraint limits this to ITutorialViewModel types. PerRequest here is Caliburn's
        /// extension, so tutorial view models get a new instance per resolution and are not
        /// reported to the cleaning manager.
        /// </summary>
        private static void RegistrateTutorialViewModel<TViewModel>(ITutorialService tutorialService, SimpleContainer container)
            where TViewModel : ITutorialViewModel
        {
            container.PerRequest<TViewModel>();
            tutorialService.RegistrateTutorialViewModel<TViewModel>();
        }

        /// <summary>
        ///     Регистрация расширенного сервиса навигации
        /// </summary>
        public static IAdvancedNavigationService RegistrateNavigationService(
            this SimpleContainer container, Frame rootFrame)
        {
            // This makes the registration idempotent: a second call returns the adapter made by
            // the first one and ignores the rootFrame passed this time.
            if (container.HasHandler(typeof(IAdvancedNavigationService)))
            {
                return container.GetInstance<IAdvancedNavigationService>();
            }
            // The frame adapter gets the root frame and the page types used as the main,
            // registration and menu pages.
            var extenstion = new Utils.CachingFrameAdapterExtention(rootFrame, new NavigationSettings
            {
                MainPage = typeof(Jaltario.Pages.MainPage),
                RegistrationPage = typeof(Jaltario.Pages.Auth.RegistrationPage),
                MenuPage = typeof(Jaltario.Pages.MenuPage)
            }, false);
            // Goes through the local Instance overload, so the adapter is recorded in the cleaning
            // manager. From then on, HasHandler above finds it.
            container.Instance<IAdvancedNavigationService>(extenstion);
            return extenstion;
        }

        /// <summary>
        /// Follows the same once-per-container pattern as RegistrateNavigationService, but returns
        /// nothing. On repeat calls the given frame is not used.
        /// </summary>
        public static void RegistrateBlockKeyboardTransformService(this SimpleContainer container, Frame rootFrame)
        {
            if (container.HasHandler(typeof(IBlockKeyboardTransformService)))
            {
                return;
            }
            // The service is built with the root frame and registered through the local Instance
            // overload, so the cleaning manager records it.
            container.Instance<IBlockKeyboardTransformService>(new BlockKeykoardTransformService(rootFrame));
        }

        /// <summary>
        /// Wraps Caliburn's Singleton so that every singleton registration is also recorded by the
        /// container's ICleaningManager. The key is used only for the cleaning-manager lookup and
        /// check. No call in this class passes a key, so the null-key manager that Create registers
        /// is used.
        /// </summary>
        public static SimpleContainer Singleton<TService, TImplementation>(this SimpleContainer container, string key = null)
            where TImplementation : TService
        {
            // Calls inside the Jaltario namespace bind to this overload rather than Caliburn's,
            // because extension methods from the enclosing namespace are preferred over imported
            // ones. The fully qualified call here is needed to reach the library version and avoid
            // recursion.
            container = Caliburn.Micro.ContainerExtensions.Singleton<TService, TImplementation>(container);
            // If the container wasn't built by Create and has no cleaning manager yet, the first
            // call registers one through Caliburn's method. That is fully qualified too, since the
            // local overload would call back into this check.
            if (!container.HasHandler(typeof(ICleaningManager), key))
            { 
                container = Caliburn.Micro.ContainerExtensions.Singleton<ICleaningManager, CleaningManager>(container);
            }
            ((ICleaningManager)container.GetInstance(typeof(ICleaningManager), key)).AddObject<TService, TImplementation>();
            return container;
        }

        /// <summary>
        /// The counterpart of Singleton for objects that already exist: the object is registered
        /// and the object itself is handed to the cleaning manager.
        /// </summary>
        public static SimpleContainer Instance<TService>(this SimpleContainer container, TService instance)
        {
            container = Caliburn.Micro.ContainerExtensions.Instance(container, instance);
            if (!container.HasHandler(typeof(ICleaningManager)))
            {
                // Registers a cleaning manager if none exists, the same way as in Singleton. This
                // happens only for a container not made by Create.
                container = Caliburn.Micro.ContainerExtensions.Singleton<ICleaningManager, CleaningManager>(container);
            }
            ((ICleaningManager)container.GetInstance(typeof(ICleaningManager))).AddObject(instance);
            // The container is returned so registrations can be chained.
            return container;
        }
    }
}
