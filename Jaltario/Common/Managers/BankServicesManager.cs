/*
 * Builds a fixed catalogue of bank products, each exposing an enabled flag, a service type,
 * display texts for two kinds of listing, and an action that logs an analytics event and then
 * opens the matching screen. BankServicesManager creates the catalogue lazily on the first
 * GetAllBankServices or GetServiceByType call and fills each entry's public dependency properties
 * through Caliburn.Micro's IoC.BuildUp before storing it. A caller either invokes a service
 * directly or first calls WithAnalitycsParam to wrap it in an action that carries the "from"
 * value. Lookups for a type that is not in the catalogue return an inert placeholder instead of
 * null.
 */
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Showcase;
using Jaltario.Utils;
using Jaltario.ViewModels.Gosuslugi;
using Jaltario.ViewModels.LoanCardOffer;
using Jaltario.ViewModels.Payments.DepositOpening;
using Jaltario.ViewModels.Payments.Ima;
using Jaltario.ViewModels.Payments.ServicesPaymentRecommended;
using Jaltario.ViewModels.Payments.Targets;
using Jaltario.Workflow;
using Jaltario.Common;
using Jaltario.Common.Interfaces;

namespace Jaltario.Common.Managers
{
    /// <summary>
    /// Holds one instance of each service for its whole lifetime, so every service's enabled state
    /// is read from configuration at the moment it is queried, not when the list is built.
    /// </summary>
    public class BankServicesManager : IBankServicesManager
    {
        /// <summary>
        /// Stays null until the first public call and is then filled by Initialize; the null check
        /// in both public methods is the only thing that triggers construction.
        /// </summary>
        private List<IBankService> _bankServices;

        #region Services

        /// <summary>
        /// A null object for missing types: it reports disabled and type None, and both Invoke and
        /// the wrapped action do nothing, so callers can use a lookup result without checking it
        /// for null.
        /// </summary>
        protected class EmptyBankService : IBankService, IBankServiceAction
        {
            public bool IsEnabled
            {
                get { return false; }
            }

            public BankServiceType Type
            {
                get { return BankServiceType.None; }
            }

            /// <summary>
            /// Returns itself rather than a wrapper, because there is no event or navigation to
            /// attach the parameter to.
            /// </summary>
            public IBankServiceAction WithAnalitycsParam(string from)
            {
                return this;
            }

            public void Invoke()
            {

            }
        }

        /// <summary>
        /// Shared skeleton for real services: Invoke and the wrapper from WithAnalitycsParam both
        /// send the subclass's AnalyticsEvent first and then call InnerInitService with the same
        /// "from" value.
        /// </summary>
        protected abstract class BankServiceBase : IBankService, IBankServiceAction
        {
            /// <summary>
            /// Event name sent to the analytics manager on every invocation; each subclass supplies
            /// its own constant.
            /// </summary>
            protected abstract string AnalyticsEvent { get; }

            #region iOC

            /// <summary>
            /// These setters are filled by IoC.BuildUp in AddService; an instance created any other
            /// way keeps them null, and Invoke would then fail on AnalyticsManager.
            /// </summary>
            public IAdvancedNavigationService NavigationService { get; set; }
            public IAnalyticsManager AnalyticsManager { get; set; }
            public IMessagesManager MessagesManager { get; set; }
            public IDemoService DemoService { get; set; }
            #endregion

            public abstract BankServiceType Type { get; }
            /// <summary>
            /// Defaults to enabled; subclasses that depend on configuration or user permissions
            /// override it.
            /// </summary>
            public virtual bool IsEnabled
            {
                get { return true; }
            }

            /// <summary>
            /// Performs the actual entry into the service; it receives the same value that was
            /// logged as "from", so subclasses can forward it to the screen they open.
            /// </summary>
            protected abstract void InnerInitService(string analyticsParam);

            /// <summary>
            /// A direct call with no source uses the literal "none" both for the analytics
            /// parameter and for the value passed to InnerInitService.
            /// </summary>
            public void Invoke()
            {
                var param = "none";
                SendAnalyticsEvent(AnalyticsEvent, param);
                InnerInitService(param);
            }

            /// <summary>
            /// Attaches the source as a "from" parameter before sending; the fluent call is
            /// expected to apply the parameter to this one event.
            /// </summary>
            protected void SendAnalyticsEvent(string eventName, string from)
            {
                AnalyticsManager
                    .WithParam("from", from)
                    .SendEvent(eventName);
            }

            /// <summary>
            /// Small closure object that remembers which service to run and the caller-supplied
            /// source, letting the caller decide later when to invoke it.
            /// </summary>
            private class ServiceAction : IBankServiceAction
            {
                readonly BankServiceBase _service;
                readonly string _from;
                public ServiceAction(BankServiceBase service, string from)
                {
                    _service = service;
                    _from = from;
                }
                public void Invoke()
                {
                    _service.SendAnalyticsEvent(_service.AnalyticsEvent, _from);
                    _service.InnerInitService(_from);
                }
            }

            /// <summary>
            /// Creates a new wrapper on every call; the base instance itself is not changed, so
            /// different callers can hold actions with different sources. For example,
            /// WithAnalitycsParam("menu").Invoke() logs "Deposit Add New Click" with from=menu and
            /// opens the deposit screen with "menu".
            /// </summary>
            public IBankServiceAction WithAnalitycsParam(string from)
            {
                return new ServiceAction(this, from);
            }
        }

        /// <summary>
        /// Each concrete service implements IBankServiceGroupItem and IShowcaseItem explicitly, so
        /// the same object shows different titles and descriptions depending on which interface the
        /// caller reads.
        /// </summary>
        protected class AccountOpening : BankServiceBase, IBankServiceGroupItem, IShowcaseItem
        {
            protected override string AnalyticsEvent
            {
                get { return "Deposit Add New Click"; }
            }
            public override BankServiceType Type
            {
                get { return BankServiceType.Account; }
            }

            /// <summary>
            /// Checks demo mode before doing anything else, then runs the navigation through
            /// ExecuteUdboSensitiveAction, which receives the navigation as a delegate rather than
            /// running it here.
            /// </summary>
            protected override void InnerInitService(string analyticsParam)
            {
                DemoService.CheckDemoMode();
                // The analytics source is passed as the navigation parameter of the opened view
                // model.
                MessagesManager.ExecuteUdboSensitiveAction(
                    () => NavigationService.NavigateToViewModel<DepositOpeningViewModel>(analyticsParam));
            }

            #region IBankServiceGroupItem

            /// <summary>
            /// Text passes through LocalizeStrings.Get, so the literal acts as the lookup key and
            /// the shown text may differ.
            /// </summary>
            string IBankServiceGroupItem.Title
            {
                get { return LocalizeStrings.Get("Открыть вклад или счет"); }
            }

            string IBankServiceGroupItem.Description
            {
                get { return LocalizeStrings.Get("Накопительный или сберегательный"); }
            }

            string IBankServiceGroupItem.Icon
            {
                get { return ImageUrlHelper.BankServiceAccount; }
            }
            #endregion

            #region IShowcaseItem

            /// <summary>
            /// Showcase texts are shorter, category-style labels, while the group-item texts above
            /// are phrased as actions.
            /// </summary>
            string IShowcaseItem.Title
            {
                get { return LocalizeStrings.Get("Вклады и счета"); }
            }

            string IShowcaseItem.Description
            {
                get { return LocalizeStrings.Get("Сохраняй, пополняй, управляй, сберегательный"); }
            }

            string IShowcaseItem.Icon
            {
                get { return ImageUrlHelper.BankServiceAccount; }
            }
            #endregion
        }

        /// <summary>
        /// Same flow as account opening, but it leads to metal-type selection and logs its own
        /// event name.
        /// </summary>
        protected class ImaOpening : BankServiceBase, IBankServiceGroupItem, IShowcaseItem
        {
            protected override string AnalyticsEvent
            {
                get { return "Metal Add New Click"; }
            }
            public override BankServiceType Type
            {
                get { return BankServiceType.Ima; }
            }

            /// <summary>
            /// Demo check first, then navigation through the same message-manager wrapper as the
            /// other opening services.
            /// </summary>
            protected override void InnerInitService(string analyticsParam)
            {
                DemoService.CheckDemoMode();
                MessagesManager.ExecuteUdboSensitiveAction(
                    () => NavigationService.NavigateToViewModel<SelectImaTypeViewModel>(analyticsParam));
            }

            #region IBankServiceGroupItem

            string IBankServiceGroupItem.Title
            {
                get { return LocalizeStrings.Get("Открыть металлический счет"); }
            }

            string IBankServiceGroupItem.Description
            {
                get { return LocalizeStrings.Get("Золото, серебро, платина или палладий"); }
            }

            string IBankServiceGroupItem.Icon
            {
                get { return ImageUrlHelper.BankServiceIma; }
            }
            #endregion

            #region IShowcaseItem

            string IShowcaseItem.Title
            {
                get { return LocalizeStrings.Get("Металлические счета"); }
            }

            string IShowcaseItem.Description
            {
                get { return LocalizeStrings.Get("Золото, серебро, платина, палладий"); }
            }

            string IShowcaseItem.Icon
            {
                get { return ImageUrlHelper.BankServiceIma; }
            }
            #endregion
        }

        /// <summary>
        /// Goal creation, shown only when the user's targets permission allows it.
        /// </summary>
        protected class TargetOpening : BankServiceBase, IBankServiceGroupItem, IShowcaseItem
        {
            #region iOC

            /// <summary>
            /// Needs user configuration in addition to the base dependencies; IoC.BuildUp fills it
            /// together with the inherited properties.
            /// </summary>
            public IUserConfigurations UserConfigurations { get; set; }
            #endregion

            protected override string AnalyticsEvent
            {
                get { return "Goals Add New Click"; }
            }
            public override BankServiceType Type
            {
                get { return BankServiceType.Target; }
            }
            /// <summary>
            /// Evaluated on every read, so a change to the user's permission is picked up without
            /// rebuilding the catalogue.
            /// </summary>
            public override bool IsEnabled
            {
                get { return (bool)UserConfigurations.TargetsPermission; }
            }
            protected override void InnerInitService(string analyticsParam)
            {
                DemoService.CheckDemoMode();
                MessagesManager.ExecuteUdboSensitiveAction(
                    () => NavigationService.NavigateToViewModel<SelectTargetTypeViewModel>(analyticsParam));
            }

            #region IBankServiceGroupItem

            string IBankServiceGroupItem.Title
            {
                get { return LocalizeStrings.Get("Создать цель"); }
            }

            string IBankServiceGroupItem.Description
            {
                get { return LocalizeStrings.Get("Запланируйте будущие расходы и накопите на желанные покупки"); }
            }

            string IBankServiceGroupItem.Icon
            {
                get { return ImageUrlHelper.BankServiceTarget; }
            }
            #endregion

            #region IShowcaseItem

            string IShowcaseItem.Title
            {
                get { return LocalizeStrings.Get("Цели"); }
            }

            string IShowcaseItem.Description
            {
                get
                {
                    return
                       LocalizeStrings.Get("Автомобиль, образование, финансовый резерв, ремонт, отдых, бытовая техник...");
                }
            }

            string IShowcaseItem.Icon
            {
                get { return ImageUrlHelper.BankServiceTarget; }
            }
            #endregion
        }

        /// <summary>
        /// Insurance purchase, enabled by an application-level marketplace switch rather than by a
        /// user permission.
        /// </summary>
        protected class BuyInsurance : BankServiceBase, IBankServiceGroupItem, IShowcaseItem
        {
            #region iOC

            public IAppConfigurations AppConfigurations { get; set; }
            #endregion

            protected override string AnalyticsEvent
            {
                get { return "BuyInsurance Click"; }
            }
            public override BankServiceType Type
            {
                get { return BankServiceType.Insurance; }
            }
            /// <summary>
            /// Depends only on the app configuration, so it is the same for every user of a given
            /// configuration.
            /// </summary>
            public override bool IsEnabled
            {
                get { return AppConfigurations.MarketplaceIsEnabled; }
            }
            /// <summary>
            /// Unlike the opening services, it navigates directly without the message-manager
            /// wrapper.
            /// </summary>
            protected override void InnerInitService(string analyticsParam)
            {
                DemoService.CheckDemoMode();
                // Passes a parameter object carrying a fixed category id together with the
                // analytics source.
                NavigationService.NavigateToViewModel<RecommendedProvidersViewModel>(new RecommendedProvidersViewModelParameters
                {
                    CategoryId = "1",
                    AnalyticsParamFrom = analyticsParam
                });
            }

            #region IBankServiceGroupItem

            string IBankServiceGroupItem.Title
            {
                get { return LocalizeStrings.Get("Оформить страховку"); }
            }

            string IBankServiceGroupItem.Description
            {
                get { return LocalizeStrings.Get("Для путешествий, карты, ипотеки и прочего"); }
            }

            string IBankServiceGroupItem.Icon
            {
                get { return ImageUrlHelper.BankServiceInsurance; }
            }
            #endregion

            #region IShowcaseItem

            string IShowcaseItem.Title
            {
                get { return LocalizeStrings.Get("Страхование"); }
            }

            string IShowcaseItem.Description
            {
                get { return LocalizeStrings.Get("Имущество, недвижимость, жизнь, карты"); }
            }

            string IShowcaseItem.Icon
            {
                get { return ImageUrlHelper.BankServiceInsurance; }
            }
            #endregion
        }

        /// <summary>
        /// Common gate for the two pension services: both need app-level government services
        /// enabled and the user's pension service permission.
        /// </summary>
        protected abstract class GovServiceBase : BankServiceBase
        {
            #region iOC

            public IAppConfigurations AppConfigurations { get; set; }
            public IUserConfigurations UserConfigurations { get; set; }
            #endregion

            /// <summary>
            /// The &amp;&amp; short-circuits, so the user permission is read only when the app
            /// switch is on; if either is false, both pension services are disabled whatever their
            /// own flags say.
            /// </summary>
            protected bool IsGovServiceEnabled
            {
                get { return AppConfigurations.GovernmentServices && (bool)UserConfigurations.PensionServicePermission; }
            }
        }

        /// <summary>
        /// Pension transfer through the government services flow; it opens the drafts list in
        /// request-creation mode.
        /// </summary>
        protected class PensionTransfer : GovServiceBase, IBankServiceGroupItem, IShowcaseItem
        {
            protected override string AnalyticsEvent
            {
                get { return "PensionTransfer Click"; }
            }
            public override BankServiceType Type
            {
                get { return BankServiceType.PensionTransfer; }
            }
            /// <summary>
            /// All four conditions must hold: the two shared gate checks, the app's pension
            /// transfer switch and the user's transfer permission, evaluated left to right with
            /// short-circuiting.
            /// </summary>
            public override bool IsEnabled
            {
                get
                {
                    return IsGovServiceEnabled && AppConfigurations.PensionTransfer &&
                        (bool)UserConfigurations.PensionTransferPermission;
                }
            }
            /// <summary>
            /// Does not call the demo check and does not forward analyticsParam; the drafts screen
            /// only receives the flow type.
            /// </summary>
            protected override void InnerInitService(string analyticsParam)
            {
                NavigationService.NavigateToViewModel<ListDraftsViewModel>(new GosParametrs { FlowType = FlowType.CreationRequest });
            }

            #region IBankServiceGroupItem

            string IBankServiceGroupItem.Title
            {
                get { return LocalizeStrings.Get("Перевести пенсию в Сбербанк"); }
            }

            string IBankServiceGroupItem.Description
            {
                get { return LocalizeStrings.Get("Через Госуслуги"); }
            }

            string IBankServiceGroupItem.Icon
            {
                get { return ImageUrlHelper.BankServiceGosuslugi; }
            }
            #endregion

            #region IShowcaseItem

            string IShowcaseItem.Title
            {
                get { return LocalizeStrings.Get("Перевести пенсию в Сбербанк"); }
            }

            string IShowcaseItem.Description
            {
                get { return LocalizeStrings.Get("Через Госуслуги"); }
            }

            string IShowcaseItem.Icon
            {
                get { return ImageUrlHelper.BankServiceGosuslugi; }
            }
            #endregion
        }

        /// <summary>
        /// Pension statement request; it shares the drafts screen with pension transfer but starts
        /// it in the statement flow.
        /// </summary>
        protected class PensionStatement : GovServiceBase, IBankServiceGroupItem, IShowcaseItem
        {
            protected override string AnalyticsEvent
            {
                get { return "PensionStatement Click"; }
            }
            public override BankServiceType Type
            {
                get { return BankServiceType.PensionStatement; }
            }

            /// <summary>
            /// Same shape as pension transfer, but it uses the certificate switch and the report
            /// permission as its own conditions.
            /// </summary>
            public override bool IsEnabled
            {
                get
                {
                    return IsGovServiceEnabled && AppConfigurations.PensionCertificate &&
                       (bool)UserConfigurations.PensionReportPermission;
                }
            }
            protected override void InnerInitService(string analyticsParam)
            {
                NavigationService.NavigateToViewModel<ListDraftsViewModel>(new GosParametrs { FlowType = FlowType.PensionStatement });
            }

            #region IBankServiceGroupItem

            string IBankServiceGroupItem.Title
            {
                get { return LocalizeStrings.Get("Проверить баланс пенсионного счета в ПФР"); }
            }

            string IBankServiceGroupItem.Description
            {
                get { return LocalizeStrings.Get("Через Госуслуги"); }
            }

            string IBankServiceGroupItem.Icon
            {
                get { return ImageUrlHelper.BankServiceGosuslugi; }
            }
            #endregion

            #region IShowcaseItem

            string IShowcaseItem.Title
            {
                get { return LocalizeStrings.Get("Проверить баланс пенсионного счета в ПФР"); }
            }

            string IShowcaseItem.Description
            {
                get { return LocalizeStrings.Get("Через Госуслуги"); }
            }

            string IShowcaseItem.Icon
            {
                get { return ImageUrlHelper.BankServiceGosuslugi; }
            }
            #endregion
        }

        /// <summary>
        /// Credit card offer, always enabled because it keeps the base IsEnabled.
        /// </summary>
        protected class OrderLoanCardOffer : BankServiceBase, IBankServiceGroupItem, IShowcaseItem
        {
            public override BankServiceType Type
            {
                get { return BankServiceType.OrderLoanCardOffer; }
            }

            protected override string AnalyticsEvent
            {
                get { return "LoanCardOfferClick"; }
            }

            /// <summary>
            /// Runs the demo check, then opens the offer details without any parameter, so the
            /// analytics source is only logged, not forwarded.
            /// </summary>
            protected override void InnerInitService(string analyticsParam)
            {
                DemoService.CheckDemoMode();
                NavigationService.NavigateToViewModel<LoanCardOfferDetailsViewModel>();
            }

            #region IBankServiceGroupItem

            string IBankServiceGroupItem.Icon
            {
                get { return ImageUrlHelper.BankServiceCreditCard; }
            }

            string IBankServiceGroupItem.Title
            {
                get { return LocalizeStrings.Get("Кредитные карты"); }
            }

            string IBankServiceGroupItem.Description
            {
                get { return LocalizeStrings.Get("Вам предоодобрена кредитная карта"); }
            }
            #endregion
            #region IShowcaseItem

            string IShowcaseItem.Title
            {
                get { return LocalizeStrings.Get("Кредитные карты"); }
            }

            string IShowcaseItem.Description
            {
                get { return LocalizeStrings.Get("Вам предоодобрена кредитная карта"); }
            }

            string IShowcaseItem.Icon
            {
                get { return ImageUrlHelper.BankServiceCreditCard; }
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// Order here sets the order of the list returned by GetAllBankServices; disabled services
        /// stay in the list, and callers filter them by IsEnabled.
        /// </summary>
        private void Initialize()
        {
            _bankServices = new List<IBankService>();
            AddService(new OrderLoanCardOffer());
            AddService(new AccountOpening());
            AddService(new ImaOpening());
            AddService(new TargetOpening());
            AddService(new PensionStatement());
            AddService(new PensionTransfer());
            AddService(new BuyInsurance());
        }

        /// <summary>
        /// The single place where services are wired up and registered.
        /// </summary>
        private void AddService(IBankService service)
        {
            // Injects the container's dependencies into the public settable properties of the new
            // instance; without this step navigation, analytics, messages, demo and configuration
            // properties stay null.
            IoC.BuildUp(service);
            _bankServices.Add(service);
        }

        /// <summary>
        /// Returns the manager's own list instance, so every call yields the same object and any
        /// change a caller makes to it is seen by later callers.
        /// </summary>
        public List<IBankService> GetAllBankServices()
        {
            if (_bankServices == null)
            {
                Initialize();
            }
            return _bankServices;
        }

        /// <summary>
        /// Each catalogue entry has a distinct Type, so at most one match exists.
        /// </summary>
        public IBankService GetServiceByType(BankServiceType type)
        {
            if (_bankServices == null)
            {
                Initialize();
            }
            // Linear search over the small list; if types were ever duplicated, the entry added
            // first in Initialize would win.
            var result = _bankServices.FirstOrDefault(x => x.Type == type);
            // A new placeholder is created for each miss; for example, asking for
            // BankServiceType.None returns a disabled service whose actions do nothing.
            return result ?? new EmptyBankService();
        }
    }
}
