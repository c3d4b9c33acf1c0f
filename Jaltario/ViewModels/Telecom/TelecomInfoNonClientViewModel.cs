/*
 * Backs the mobile-service info page for users who are not clients. On initialization it loads the
 * user's phone number, builds mobile payment parameters from it, and only then activates the
 * screen. Switching between the two pivots sends an analytics event before handing control to the
 * base class. FillFields turns the fields of an initial pay step into the bound ListFields
 * collection, leaving out the service-payment element.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Jaltario.Common;
using Jaltario.Core;
using Jaltario.Core.Domain;
using Jaltario.Core.Domain.PayWorkflow;
using Jaltario.Core.Domain.ServicePayment;
using Jaltario.Core.Domain.Telecom;
using Jaltario.Core.Extensions;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Payments.SelectField;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.PayWorkflow;
using Jaltario.ServicePayment;
using ServiceReference;

namespace Jaltario.ViewModels.Telecom
{
    /// <summary>
    /// Информация о мобильной связи для не клиентов
    /// </summary>
    public class TelecomInfoNonClientViewModel : TelecomInfoViewModel
    {
        /// <summary>
        /// Менеджер профиля
        /// </summary>
        private readonly IProfileManager _profileManager;

        /// <summary>
        /// Менеджер системных компонентов телефона
        /// </summary>
        private readonly ISystemComponentsManager _systemManager;

        /// <summary>
        /// Менеджер сервисных платежей
        /// </summary>
        private readonly IServicePaymentManager _servicePaymentManager;

        /// <summary>
        /// Backing store for ListFields; FillFields replaces it as a whole collection rather than
        /// editing its items.
        /// </summary>
        private ObservableCollection<FieldViewModel> _listFields;

        public ObservableCollection<FieldViewModel> ListFields {
            get { return _listFields; }

            set {
                // ObservableCollection does not override Equals, so only assigning the same
                // instance is skipped; a new collection with identical items still raises the
                // notification.
                if (Equals(_listFields, value)) {
                    return;
                }

                _listFields = value;

                NotifyOfPropertyChange(() => ListFields);

            }
        }


        #region Constructor

        public TelecomInfoNonClientViewModel(IPayService payService,
            IProfileManager profileManager,
            ISystemComponentsManager systemManager,
            IServicePaymentManager servicePaymentManager)
            : base(payService)
        {
            _profileManager = profileManager;
            _systemManager = systemManager;
            _servicePaymentManager = servicePaymentManager;

            // Marks this instance as the non-client variant of the page.
            PageState = TelecomState.NonClient;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Инициализация
        /// </summary>
        protected override async void OnInitialize()
        {
            // If the phone-number task is cancelled, the method stops here, so PhoneNumber and
            // PaymentParameters stay unset and Activate is never called.
            var phoneNumberTask = await AddTask(_profileManager.GetPhoneNumber());
            if (phoneNumberTask.IsCanceled)
                return;

            PhoneNumber = phoneNumberTask.Result;

            // Needs PhoneNumber, so it must follow the assignment above.
            PaymentParameters = _servicePaymentManager.PrepareMobilePaymentParameters(PhoneNumber);

            // Runs last, so activation already sees both the phone number and the payment
            // parameters.
            Activate();
        }
        protected override void SelectedFirstPivot()
        {
            
            // The event is sent before the base handler runs.
            AnalyticsManager.WithParam("Jaltario Telecom", "No").SendEvent("Telecom Refill Show");
           
            base.SelectedFirstPivot();
             
        }

        protected override void SelectedSecondPivot()
        {
            AnalyticsManager.WithParam("Jaltario Telecom", "No").SendEvent("Telecom Promo Show");
          
                base.SelectedSecondPivot();
            }

        /// <summary>
        /// Открыть окно браузера
        /// </summary>
        public async void OpenTelecomWebsite()
        {
            // Opens the promo site in the external browser.
            await _systemManager.BrowserStartAsync(new Uri("https://telecom-promo.example//"));
        }

        /// <summary>
        /// Настройка для списка полей ввода
        /// </summary>
        protected override void FillFields(PayStep initStep)
        {
            // With no step, ListFields keeps whatever it held before.
            if (initStep == null)
                return;

            // Assigns a new empty collection instead of keeping the previous fields.
            if (initStep.ResultFields.IsEmpty())
            {
                ListFields = new ObservableCollection<FieldViewModel>();

                return;
            }

            // Only the first service-payment element is found, and it is removed from the step's
            // own list, so the step changes too.
            var searchServicePaymentElement = initStep.ResultFields.FirstOrDefault(p => p is FieldServicePaymentElement);

            if (searchServicePaymentElement != null)
                initStep.ResultFields.Remove(searchServicePaymentElement);

            // For example, fields [A, S, B], where S is the service element, give ListFields [A,
            // B].
            ListFields = new ObservableCollection<FieldViewModel>(initStep.ResultFields);
           
        }
        #endregion
    }
}
