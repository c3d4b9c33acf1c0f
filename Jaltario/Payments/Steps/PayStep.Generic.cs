/*
 * Drives a server-backed payment through its init, next (save), edit and confirm phases. Each
 * phase awaits an overridable request method, publishes the response status to
 * StatusMessageService, turns the response into field view models, and records the outcome in
 * ResultResponse, ResultFields and IsSuccess. InitializeParams has to run before the phases so
 * that InnerParam holds the typed custom parameters that overrides may read. Derived classes
 * change behaviour through the virtual InternalInit, NextPrepare, InternalNext, InternalConfirm
 * and callback methods, because the init, next and confirm phase methods are sealed. The next
 * phase checks and flattens the incoming fields into a name-to-value dictionary before it sends
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.Common.Models.Acquiring;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using Windows.UI.Xaml;

// ReSharper disable once CheckNamespace
namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// Базовый класс шага процесса перевода единых оплаты
    /// </summary>
    /// <typeparam name="T">Тип внутреннего параметра шага процесса перевода единых оплаты</typeparam>
	public abstract class PayStep<T> : PayStep where T : ICustomPayParameters, new()
    {
        /// <summary>
        /// Внутренний параметр шага процесса перевода единых оплаты
        /// </summary>
        protected T InnerParam;

        /// <summary>
        /// Метод инициализации
        /// </summary>
        /// <param name="param">Параметр шага процесса перевода единых оплаты</param>
        protected sealed override void InitializeParams(PayParameters param)
        {
            base.InitializeParams(param);
            // Filled after the base initialization, so any override that reads InnerParam needs
            // this method to have run first.
            InnerParam = param.GetCustomParameters<T>();
        }

        /// <summary>
        /// Метод инициализации 
        /// </summary>
        /// <returns></returns>
        public sealed override async Task InitAsync()
        {
            // The product list is awaited before the init request is sent.
            await ProductsManager.GetProductsAsync(false);
            ResultResponse = await InternalInit();

            // A null response leaves ResultFields unchanged and marks the step as failed.
            if (ResultResponse == null)
            {
                IsSuccess = false;
                return;
            }
            StatusMessageService.SetDataToShow(ResultResponse.Status);
            ResultFields = await InitCallBack(ResultResponse);

            // IsSuccess is set to true only when the callback produced at least one field. An
            // empty list leaves IsSuccess at its earlier value rather than setting it to false.
            // The transaction token is appended after the callback, so it is always the last
            // field.
            if (!ResultFields.IsEmpty())
            {
                IsSuccess = true;
                ResultFields.Add(new FieldPaymentData("transactionToken", ResultResponse?.TransactionToken));
            }
        }

        /// <summary>
        /// Внутренний метод инициализации - Вызывается в InitAsync
        /// </summary>
        /// <returns></returns>
        protected virtual async Task<PaymentResponse> InternalInit()
        {
            // В случае перевода единых платежей, переопределяется
            // Здесь всегда PaymentInit
            return await EribRequestManager.PaymentInit(Params.PaymentType);
        }

        /// <summary>
        /// CallBack после вызова InternalInit()
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected virtual async Task<List<FieldViewModel>> InitCallBack(PaymentResponse obj)
        {
            return await Task.FromResult(ResponseToList(obj, Params));
        }

        /// <summary>
        /// Метод перехода на следующий шаг
        /// </summary>
        /// <param name="previousResponse">Ответ с предыдущего шага</param>
        /// <param name="previousFields">ViewModel с предыдущего шага</param>
        /// <returns></returns>
        protected sealed override async Task NextAsync(PaymentResponse previousResponse, IEnumerable<FieldViewModel> previousFields, CancellationToken token)
        {
            // The order is preparation, then validation, then the request. A false result at
            // either check returns before any request is sent.
            if (!await NextPrepare(previousResponse, previousFields))
            {
                IsSuccess = false;
                return;
            }
            if (!ValidateFields(previousFields))
            {
                IsSuccess = false;
                return;
            }

            // Only visible fields that have both a name and a value reach the request. See
            // GenerateFieldDictionary.
            var dict = GenerateFieldDictionary(previousFields);
            ResultResponse = await InternalNext(previousResponse, previousFields, dict);
            // Cancellation is checked only after the request has completed. ResultResponse already
            // holds the new response even when the step is then marked as failed.
            if (token.IsCancellationRequested || ResultResponse == null)
            {
                IsSuccess = false;
                return;
            }

            StatusMessageService.SetDataToShow(ResultResponse.Status);
            ResultFields = await NextCallBack(ResultResponse);

            if (!ResultFields.IsEmpty())
            {
                IsSuccess = true;
                ResultFields.Add(new FieldPaymentData("transactionToken", ResultResponse?.TransactionToken));
            }
        }

        /// <summary>
        /// Внутренний метод NextAsync - выполняет подготовку аргументов перед перехода на следующий шаг
        /// </summary>
        /// <returns></returns>
        protected virtual async Task<bool> NextPrepare(PaymentResponse previousResponse, IEnumerable<FieldViewModel> previousFields)
        {
            return await Task.FromResult(true);
        }

        /// <summary>
        /// Внутренний метод NextAsync - вызывается только если NextPrepare вернула True
        /// </summary>
        /// <param name="previousResponse"></param>
        /// <param name="previousFields"></param>
        /// <param name="dict"></param>
        /// <returns></returns>
        protected virtual Task<PaymentResponse> InternalNext(PaymentResponse previousResponse, IEnumerable<FieldViewModel> previousFields, Dictionary<string, string> dict)
        {
            // Отправить запрос стандартного перевода, переопределяется в дочерних классах
            return EribRequestManager.PaymentSave(dict, previousResponse.PaymentType);
        }

        /// <summary>
        /// CallBack после вызова InternalNext
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected virtual async Task<List<FieldViewModel>> NextCallBack(PaymentResponse obj)
        {
            var list = ResponseToList(obj, Params);
            if (!list.IsEmpty())
            {
                // Matching status messages are added as extra fields only when the response itself
                // produced fields.
                list.AddRange(GetMessageFields(obj.Status.AllMessages));
            }
            return list;
        }


        /// <summary>
        /// Picks out the status messages whose lowercased text contains one of two localized
        /// phrases. The phrases are compared exactly as LocalizeStrings.Get returns them. A message
        /// with null text yields null, and the "?? false" check drops it.
        /// </summary>
        private List<FieldViewModel> GetMessageFields(List<IStatusMessage> messages)
        {
            var result = new List<FieldViewModel>();
            var searchText = new[]
            {
                LocalizeStrings.Get("вы можете выполнить операцию без подтверждения в контактном центре"),
                LocalizeStrings.Get("обратите внимание! доступный лимит для совершения операции составляет")
            };

            foreach (var item in messages.Where(item =>
            {
                string lowerText = item.Text?.ToLower();
                return searchText.Any(x => lowerText?.Contains(x) ?? false);
            }))
            {
                // The displayed text keeps its original casing and is trimmed only for display.
                result.Add(new FieldCustomString(CustomStringType.Message, item.Text.Trim()));
            }

            return result;
        }

        /// <summary>
        /// Метод выполняющий заполнение необходимых данных перед выполнением запроса на редактирования операции перевода единых платежей
        /// </summary>
        /// <param name="previousResponse"></param>
        /// <param name="previousFields"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        protected override async Task EditAsync(PaymentResponse previousResponse,
            IEnumerable<FieldViewModel> previousFields, CancellationToken token)
        {
            // Sends the document id and transaction token of the previous response. The
            // cancellation token is checked only after this call returns.
            ResultResponse = await EribRequestManager.PaymentEdit(previousResponse.Document.Id, previousResponse.TransactionToken);
            if (token.IsCancellationRequested || ResultResponse == null)
            {
                IsSuccess = false;
                return;
            }

            StatusMessageService.SetDataToShow(ResultResponse.Status);

            // The response is converted directly instead of through NextCallBack, so no status
            // message fields are added here.
            ResultFields = ResponseToList(ResultResponse, Params);
            if (!ResultFields.IsEmpty())
            {
                IsSuccess = true;
                ResultFields.Add(new FieldPaymentData("transactionToken", ResultResponse?.TransactionToken));
            }
        }

        /// <summary>
        /// Метод перехода на шаг подтверждения
        /// </summary>
        /// <param name="previousResponse"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        protected sealed override async Task ConfirmAsync(PaymentResponse previousResponse, CancellationToken token)
        {
            // Unlike the next phase, nothing is checked for cancellation before this request.
            ResultResponse = await InternalConfirm(previousResponse);
            if (ResultResponse == null)
            {
                IsSuccess = false;
                return;
            }
            StatusMessageService.SetDataToShow(ResultResponse.Status);
            // IsPostConfirm and IsSuccess are set only for a Success status code. With any other
            // code, execution still continues to the callback, the template counter, the header
            // and the app bar below.
            if (ResultResponse.Status.Code == ResultCode.Success)
            {
                ResultResponse.IsPostConfirm = true;
                IsSuccess = true;
            }

            // Each later stage is skipped once cancellation is requested. IsSuccess may already be
            // true at that point, and ResultFields may still hold values from an earlier phase.
            if (token.IsCancellationRequested)
            {
                return;
            }

            ResultFields = await ConfirmCallBack(ResultResponse);
            if (token.IsCancellationRequested)
            {
                return;
            }

            // Runs whenever the code gets this far without cancellation, whatever the status code
            // of the response.
            await IncrementTemplateCounter();
            if (token.IsCancellationRequested)
            {
                return;
            }

            UpdateHeaderStatus(ResultResponse);

            await UpdateAppBar(ResultResponse);
        }

        /// <summary>
        /// Внутренний метод перехода на шаг подтверждения
        /// </summary>
        /// <param name="previousResponse"></param>
        /// <returns></returns>
        protected virtual async Task<PaymentResponse> InternalConfirm(PaymentResponse previousResponse)
        {
            // переопределяется в дочерних классах
            return await EribRequestManager.PaymentConfirm(previousResponse.Document.Id, previousResponse.TransactionToken);
        }


        /// <summary>
        /// CallBack после вызова InternalConfirm
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        protected virtual async Task<List<FieldViewModel>> ConfirmCallBack(PaymentResponse obj)
        {
            return await Task.FromResult(ResponseToList(obj, Params));
        }

        /// <summary>
        /// Accepts only fields that have a non-blank value and name and are visible. For a repeated
        /// name, the first value is kept and each later duplicate is reported to analytics.
        /// Example: two visible fields named "amount" with values "100" and then "200" give a
        /// dictionary holding "100", and one event is sent.
        /// </summary>
        private Dictionary<string, string> GenerateFieldDictionary(IEnumerable<FieldViewModel> fields)
        {
            // Превращаем List из FieldViewModel в Dictionary
            var dict = new Dictionary<string, string>();
            foreach (var field in fields)
            {
                if (!string.IsNullOrWhiteSpace(field.Value) && !string.IsNullOrWhiteSpace(field.Name) &&
                    field.InternalVisibility == Visibility.Visible)
                {
                    if (dict.ContainsKey(field.Name))
                    {
                        AnalyticsManager.WithParam("field", $"Step={GetType().Name} field={field.Name}")
                            .SendEvent("Dublicate field");
                    }
                    else
                    {
                        dict.Add(field.Name, field.Value);
                    }
                }
            }

            return dict;
        }

        private bool ValidateFields(IEnumerable<FieldViewModel> fields)
        {
            var messages = new List<IStatusMessage>();
            // A null field collection gets a generic error message instead of per-field messages.
            if (fields == null)
            {
                StatusMessageService.SetDataToShow(LocalizeStrings.Get("Во время выполнения операции произошла ошибка."));
                return false;
            }

            foreach (var field in fields)
            {
                // Every field is validated, and all non-null messages are collected, so one pass
                // gathers the errors from all fields.
                var validateResult = field.Validate(false);

                if (!validateResult.IsEmpty())
                {
                    messages.AddRange(validateResult.Where(item => item != null));
                }
            }

            if (messages.Count == 0)
            {
                return true;
            }

            // If any collected message is the "fill in all fields" text, that single message is
            // shown in place of the whole list. Example: three messages, one of them that text,
            // result in only that text being displayed.
            if (messages.Any(item => item.Text == LocalizeStrings.Get("Пожалуйста, заполните все поля")))
            {
                StatusMessageService.SetDataToShow(LocalizeStrings.Get("Пожалуйста, заполните все поля"));
                return false;
            }

            StatusMessageService.SetDataToShow(messages);
            return false;
        }

        private async Task IncrementTemplateCounter()
        {
            // The counter changes only for payments started from a template. In that case the
            // custom parameters are read as TemplatePaymentParams to get the template id.
            if (Params.StartPaymentType == PaymentFormType.Template)
            {
                var param = Params.GetCustomParameters<TemplatePaymentParams>();
                await TemplateManager.IncrementUsageCounter(param.Template.Id);
            }
        }
    }
}
