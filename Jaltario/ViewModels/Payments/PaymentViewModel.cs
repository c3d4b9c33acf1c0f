/*
 * Drives a multi-step payment. OnInitialize either takes over the step the payment service
 * produced last or starts a new payment, and every later move (Next, Edit, Confirm) goes through
 * MoveTo, which swaps in the step the service returns. Header, AppBar and Fields are read from the
 * current Step, so setting Step raises notices for all of them. After a successful confirm, the
 * app bar offers a template, the bill and an autopayment; the autopayment opens another
 * PaymentViewModel. ShowAgreements shows the terms dialog and goes on with Next once they are
 * accepted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Utils;
using Jaltario.Payments;
using Jaltario.Payments.Models;
using Jaltario.Payments.Steps;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Jaltario.ViewModels.Payments.Bill;
using Jaltario.ViewModels.Payments.Targets;

namespace Jaltario.ViewModels.Payments
{
    /// <summary>
    /// Экран платежа: показывает поля текущего шага платежа и ведет его по шагам (далее,
    /// редактирование, подтверждение) через сервис платежей. Параметр - PayParameters; с действием
    /// Continue экран продолжает шаг, уже начатый вызвавшим экраном, иначе начинает платеж сам.
    /// </summary>
    public class PaymentViewModel : PopupLoadingViewModel
    {
        private readonly IPayService _payService;
        private readonly IWindowManager _windowManager;

        private PayParameters _parameter;
        private PayStep _step;

        public PaymentViewModel(IPayService payService, IWindowManager windowManager)
        {
            _payService = payService;
            _windowManager = windowManager;
        }

        /// <summary>
        /// Title is computed from Parameter.Header, so its notice is raised together with
        /// Parameter's.
        /// </summary>
        public PayParameters Parameter
        {
            get { return _parameter; }
            set
            {
                if (Equals(_parameter, value))
                    return;
                _parameter = value;
                NotifyOfPropertyChange(() => Title);
                NotifyOfPropertyChange(() => Parameter);
            }
        }

        /// <summary>
        /// Текущий шаг платежа
        /// </summary>
        public PayStep Step
        {
            get { return _step; }
            private set
            {
                if (Equals(_step, value))
                    return;
                _step = value;
                NotifyOfPropertyChange(() => Step);
                NotifyOfPropertyChange(() => Header);
                NotifyOfPropertyChange(() => AppBar);
                NotifyOfPropertyChange(() => Fields);
            }
        }

        public string Title
        {
            get { return Parameter?.Header; }
        }

        public PaymentHeaderViewModel Header
        {
            get { return Step?.Header; }
        }

        public PaymentAppBarViewModel AppBar
        {
            get { return Step?.AppBar; }
        }

        /// <summary>
        /// Поля текущего шага, включая кнопки шага (FieldButton)
        /// </summary>
        public List<FieldViewModel> Fields
        {
            get { return Step?.ResultFields; }
        }

        /// <summary>
        /// An async void override cannot be awaited, so the view can appear while Step is still
        /// null and Header, AppBar and Fields bind to null.
        /// </summary>
        protected override async void OnInitialize()
        {
            base.OnInitialize();

            var lastStep = _payService.GetLastStep();
            // Continue is honoured only when the service's last step was built from this very
            // PayParameters instance, compared by reference. That keeps a step from a different
            // payment from being reused; any other case falls through to a fresh start.
            if (Parameter != null && Parameter.Action == PayAction.Continue && lastStep != null && ReferenceEquals(lastStep.Params, Parameter))
            {
                Step = lastStep;
                return;
            }

            // A missing parameter leaves the screen, so Start is never called with null.
            if (Parameter == null)
            {
                NavigationService.SafeGoBack(this);
                return;
            }

            // The awaited task result exposes IsCanceled and Result. A cancelled start leaves Step
            // null and the screen open.
            var start = await AddTask(token => _payService.Start(Parameter, token));
            if (start.IsCanceled)
                return;

            // A payment that cannot start leaves the screen; the step has shown its error.
            if (start.Result == null || !start.Result.IsSuccess)
            {
                NavigationService.SafeGoBack(this);
                return;
            }

            Step = start.Result;
        }

        /// <summary>
        /// Нажатие кнопки шага
        /// </summary>
        public void ButtonClick(FieldButton button)
        {
            // A button that is not editable is ignored, so every action obeys its disabled state.
            if (button == null || !button.Editable)
                return;

            switch (button.Type)
            {
                case FieldButtonType.Confirm:
                    Confirm();
                    break;
                case FieldButtonType.AgreementButton:
                    ShowAgreements(button);
                    break;
                // Any button type other than Confirm or AgreementButton moves to the next step.
                default:
                    Next();
                    break;
            }
        }

        public async void Next()
        {
            if (Step == null)
                return;

            // TypeAnalyticsName is optional; without it the PaymentFormType value's ToString is
            // sent. For example, the metal account opening from ImaOfficeChoiceViewModel reports
            // CoursesMetalOpen.
            AnalyticsManager.WithParam("Type", Step.Params.TypeAnalyticsName ?? Step.Params.PaymentType.ToString()).SendEvent("Payment Next Click");
            await MoveTo(token => _payService.Next(Step, token));
        }

        public async void Edit()
        {
            if (Step == null)
                return;

            await MoveTo(token => _payService.Edit(Step, token));
        }

        public async void Confirm()
        {
            if (Step == null)
                return;

            await MoveTo(token => _payService.Confirm(Step, token));
            // Step is whatever MoveTo left: the new step after success, or the same one after a
            // failure or cancel. The app bar is rebuilt from the response only for a successful
            // step. AppBar is notified by hand because the Step reference may not have changed.
            if (Step.IsSuccess && Step.ResultResponse != null)
            {
                await Step.UpdateAppBar(Step.ResultResponse);
                NotifyOfPropertyChange(() => AppBar);
            }
        }

        /// <summary>
        /// Сохранить выполненный платеж как шаблон с именем, предложенным банком
        /// </summary>
        public async void AppBarButtonCreateTemplateClick()
        {
            DemoService.CheckDemoMode();

            // Two queued tasks run in order: first the suggested name, then creation under that
            // name. A cancelled or empty name stops before creating.
            var name = await AddTask(Step.GetDefaultTemplateName());
            if (name.IsCanceled || string.IsNullOrEmpty(name.Result))
                return;

            var created = await AddTask(Step.CreateTemplate(name.Result));
            if (!created.IsCanceled && created.Result)
            {
                // Hides the button on the current app bar object itself; Step does not change
                // here.
                AppBar.ShowCreateTemplateButton = false;
            }
        }

        /// <summary>
        /// Показать чек выполненного платежа
        /// </summary>
        public void AppBarButtonCheckClick()
        {
            // Passes the whole current step to the bill screen.
            NavigationService.NavigateToViewModel<PaymentBillViewModel>(Step);
        }

        /// <summary>
        /// Подключить автоплатеж (автоперевод) по выполненному платежу
        /// </summary>
        public void AppBarButtonAutopaymentClick()
        {
            DemoService.CheckDemoMode();

            // Without a result document, for example before the step has a response, the click
            // does nothing.
            var document = Step?.ResultResponse?.Document;
            if (document == null)
                return;

            var parameters = new PayParameters
            {
                PaymentType = PaymentFormType.Autopayment,
                Header = (AppBar.AutopaymentButtonText ?? string.Empty).ToUpper()
            };
            parameters.AddCustomParameter(new AutoPaymentParams
            {
                Id = document.Id,
                Type = document.Form.Value
            });

            // No step has been built from this new parameter object yet, so the new screen's
            // OnInitialize starts a fresh autopayment instead of continuing.
            NavigationService.NavigateToViewModel<PaymentViewModel>(parameters);
        }

        /// <summary>
        /// Shared by Next, Edit, Confirm and ShowAgreements. A cancelled or null result leaves Step
        /// as it was, and so do Header, AppBar and Fields.
        /// </summary>
        private async Task MoveTo(System.Func<System.Threading.CancellationToken, Task<PayStep>> move)
        {
            var result = await AddTask(move);
            if (result.IsCanceled || result.Result == null)
                return;

            // The service returns the same step when the move fails; the fields then keep the
            // user's input and the step has shown its error.
            if (!ReferenceEquals(result.Result, Step))
            {
                Step = result.Result;
            }
        }

        private async void ShowAgreements(FieldButton button)
        {
            // The step is captured before the awaits, so the checks below can tell whether a move
            // has replaced Step in the meantime.
            var step = Step;
            var agreements = await AddTask(step.GetAggreements());
            // A claim has its terms only once its document exists: the button goes on to it, and
            // shows the terms there.
            if (!agreements.IsCanceled && (agreements.Result == null || agreements.Result.Count == 0))
            {
                await MoveTo(token => _payService.Next(step, token));
                // Terms are fetched again only when Next produced a new step; otherwise the empty
                // result stops at the check below.
                if (!ReferenceEquals(Step, step))
                    agreements = await AddTask(Step.GetAggreements());
            }
            if (agreements.IsCanceled || agreements.Result == null || agreements.Result.Count == 0)
                return;

            await _windowManager.ForViewModel<TermsViewModel>()
                .WithParam(vm => vm.Terms, agreements.Result.Select(t => t.Text).ToList())
                .WithParam(vm => vm.ActionGoOut, accepted =>
                {
                    // Next runs on acceptance only while Step is still the instance captured at
                    // the start of this method; declining does nothing.
                    if (accepted && ReferenceEquals(Step, step))
                        Next();
                })
                .ShowAsync();
        }
    }
}
