/*
 * Runs a screen for buying or selling currency on top of the payment service. OnInitialize starts
 * an internal payment flow and returns to the previous page if the start fails. It marks the
 * amount as exact on the destination side and exposes the amount, source and destination fields
 * taken from the step result. SelectCurrency narrows the destination list to resources in the
 * chosen currency, and Next submits the step and opens the payment screen. Next and the filtering
 * depend on _payStep and the saved destination list that OnInitialize sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Resources;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Payments;
using Jaltario.Payments.Steps;
using Jaltario.Payments.ViewModels;
using Jaltario.ViewModels.Payments.DepositOpening;
using Jaltario.Utils;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels.Payments.InternalPayment
{
    [DemoMarker(false)]
    public class BuySellCurrencyViewModel : PopupLoadingViewModel
    {
        private readonly IPayService _payService;
        /// <summary>
        /// Step returned by Start; Next submits it and compares the reply against it.
        /// </summary>
        private PayStep _payStep;

        /// <summary>
        /// Full destination list copied at start, so each currency filter starts from every option,
        /// not from a list already narrowed.
        /// </summary>
        private List<ResourceValueItemViewModel> _originalToAvailableValues;

        /// <summary>
        /// Currency used to filter destinations; it starts with code "RUB" and is replaced on each
        /// SelectCurrency call.
        /// </summary>
        private Currency _selectedCurrency;

        public bool IsRubSelected => _selectedCurrency == CurrenciesDictionary.RUB;

        public bool IsUsdSelected => _selectedCurrency == CurrenciesDictionary.USD;

        public bool IsEurSelected => _selectedCurrency == CurrenciesDictionary.EUR;

        private FieldMoney _fieldAmount;
        public FieldMoney FieldAmount
        {
            get { return _fieldAmount; }
            set
            {
                // Assigning an equal value raises no change notification.
                if (Equals(_fieldAmount, value))
                {
                    return;
                }
                _fieldAmount = value;
                NotifyOfPropertyChange("FieldAmount");
            }
        }
        private FieldResource _fieldFromResource;
        public FieldResource FieldFromResource
        {
            get { return _fieldFromResource; }
            set
            {
                if (Equals(_fieldFromResource, value))
                {
                    return;
                }
                _fieldFromResource = value;
                NotifyOfPropertyChange("FieldFromResource");
            }
        }
        private FieldResource _fieldToResource;
        public FieldResource FieldToResource
        {
            get { return _fieldToResource; }
            set
            {
                if (Equals(_fieldToResource, value))
                {
                    return;
                }
                _fieldToResource = value;
                NotifyOfPropertyChange("FieldToResource");
            }
        }

        private bool _toAvailableValuesIsEmpty;
        /// <summary>
        /// Список счетов/карт зачислений пуст
        /// </summary>
        public bool ToAvailableValuesIsEmpty
        {
            get { return _toAvailableValuesIsEmpty; }
            set
            {
                if (_toAvailableValuesIsEmpty == value)
                {
                    return;
                }
                _toAvailableValuesIsEmpty = value;
                NotifyOfPropertyChange("ToAvailableValuesIsEmpty");
            }
        }

        /// <summary>
        /// Stays collapsed from construction until OnInitialize has filled the fields.
        /// </summary>
        private Visibility _contentVisibility;
        /// <summary>
        /// Видимость собственно контента
        /// </summary>
        public Visibility ContentVisibility
        {
            get { return _contentVisibility; }
            set
            {
                if (_contentVisibility == value)
                {
                    return;
                }
                _contentVisibility = value;
                NotifyOfPropertyChange("ContentVisibility");
            }
        }

        public BuySellCurrencyViewModel(IPayService payService)
        {
            _payService = payService;
            _selectedCurrency = new Currency { Code = "RUB" };
            ContentVisibility = Visibility.Collapsed;
        }

        protected override async void OnInitialize()
        {
            const string type = "CoursesCurrency";
            var payParameters = new PayParameters
            {
                Action = PayAction.StartWithRequestAction,

                PaymentType = PaymentFormType.InternalPayment,

                // Заголовок экрана
                Header = LocalizeStrings.Get("КУПИТЬ ИЛИ ПРОДАТЬ ВАЛЮТУ"),

                TypeAnalyticsName = type
            };

            // A cancelled start ends initialization with no navigation, so the content stays
            // collapsed.
            var startTask = await AddTask(_payService.Start(payParameters));
            if (startTask.IsCanceled)
            {
                return;
            }

            _payStep = startTask.Result;
            // An unsuccessful start leaves nothing to show, so the page is left.
            if (!_payStep.IsSuccess)
            {
                NavigationService.SafeGoBack(this);
                return;
            }

            // The initial data holds the names of the fields, which are then looked up in the step
            // result.
            var paymentParams = _payStep.ResultResponse.InitialData.InternalPayment;

            // сумма счисляется в списании 
            _payStep.FindFieldInResult<FieldViewModel>(paymentParams.ExactAmount).Value = ExactAmountType.DestinationFieldExact.ToString();

            FieldAmount = _payStep.FindFieldInResult<FieldMoney>(paymentParams.BuyAmount);
            FieldFromResource = _payStep.FindFieldInResult<FieldResource>(paymentParams.FromResource);
            FieldToResource = _payStep.FindFieldInResult<FieldResource>(paymentParams.ToResource);

            // Copied before SelectToResource overwrites AvailableValues with a filtered list.
            _originalToAvailableValues = new List<ResourceValueItemViewModel>(FieldToResource.AvailableValues);
            
            SelectToResource();

            ContentVisibility = Visibility.Visible;
        }

        /// <summary>
        /// For example, "USD" replaces the currency and filters the destination list again; before
        /// initialization FieldToResource is null and nothing is filtered.
        /// </summary>
        public void SelectCurrency(string code)
        {
            _selectedCurrency = new Currency { Code = code };
            SelectToResource();
        }

        public void NavigateToAccountOpening()
        {
            NavigationService.NavigateToViewModelAndDeletePrevious<DepositOpeningViewModel>();
        }

        public async void Next()
        {
            // The click is logged before the request, so it is recorded even if the step fails or
            // is cancelled.
            AnalyticsManager.WithParam("Type", _payStep.Params.TypeAnalyticsName).SendEvent("Payment Init Next Click");

            var nextTask = await AddTask(_payService.Next(_payStep));
            if (nextTask.IsCanceled)
            {
                return;
            }

            PayStep nextPayStep = nextTask.Result;
            // A failed or cancelled step keeps the user on this screen.
            if (!nextPayStep.IsSuccess)
            {
                return;
            }

            // If the service returns the step unchanged, there is no new step to show.
            if (_payStep.Equals(nextPayStep))
            {
                return;
            }

            // The new step's parameters go to the payment screen.
            NavigationService.NavigateToViewModel<PaymentViewModel>(nextPayStep.Params);
        }

        /// <summary>
        /// Declared async void, so callers don't wait for the delay below.
        /// </summary>
        private async void SelectToResource()
        {
            if (FieldToResource != null)
            {
                // отбираем список только тех карт/счетов, которые такой же валюты как и покупаемая/продаваемая
                var resources = _originalToAvailableValues.Where(x => x.Currency == _selectedCurrency).ToList();

                // Set before the early return so the view can show the empty state, for example
                // when no account is in the chosen currency. The field then keeps its previous
                // list.
                ToAvailableValuesIsEmpty = resources.IsEmpty();

                if (ToAvailableValuesIsEmpty)
                {
                    return;
                }

                // The list is replaced only after a 200 ms pause.
                await Task.Delay(200);

                // Replaced after the pause with resources whose Currency equals the selected one.
                FieldToResource.AvailableValues = resources;

                // выставляем выбранный счет/карту указанного формата
                FieldToResource.NotifyOfPropertyChange("SelectedItem");
            }
        }
    }
}
