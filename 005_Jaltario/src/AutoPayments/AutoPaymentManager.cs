using Jaltario.AutoPayments;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Payments;
using Jaltario.RequestManagers.Erib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Jaltario.AutoPayments
{
    public partial class AutoPaymentManager : IAutoPaymentManager, ICleanable
    {
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;
        private readonly IAppConfigurations _configurationManager;
        private readonly IProductsManager _productsManager;
        private readonly SemaphoreSlim _getAutoPaymentListSyncLock;
        private readonly SemaphoreSlim _getDetailsSyncLock;
        private readonly SemaphoreSlim _getOperationsSyncLock;
        private IEnumerable<RegularPayment> _autoPaymentsList;

        public AutoPaymentManager(IEribRequestManager eribRequestManager, IStatusMessageService statusMessageService, IAppConfigurations configurationManager, IProductsManager productsManager)
        {
			_eribRequestManager = eribRequestManager;
			_statusMessageService = statusMessageService;
			_configurationManager = configurationManager;
			_productsManager = productsManager;
			_getAutoPaymentListSyncLock = new SemaphoreSlim(1, 1);
			_getDetailsSyncLock = new SemaphoreSlim(1, 1);
			_getOperationsSyncLock = new SemaphoreSlim(1, 1);
			_details = new Dictionary<string, AutoPaymentDetailsResult>();
			_operations = new Dictionary<string, List<AutoPaymentOperationViewModel>>();
		}

		/// <summary>
		/// Returns the cached list unless it is still null or isMustUpdate is set. On failure it
		/// logs, shows a loading error and returns null. A null or empty server list also returns
		/// null and leaves the previous cache untouched.
		/// </summary>
		public async Task<IEnumerable<RegularPayment>> GetAutoPaymentListAsync(bool isMustUpdate = false)
		{
			IEnumerable<RegularPayment> result;
			// WaitAsync sits inside the try, so the finally always releases the semaphore and
			// calls LoadingComplete. LoadingComplete runs even on a cache hit, where LoadingBegin
			// was never called.
			try
			{
				await _getAutoPaymentListSyncLock.WaitAsync();
				if (_autoPaymentsList == null || isMustUpdate)
				{
					_statusMessageService.LoadingBegin();
					AutoPaymentsListResponse resultRequest = await _eribRequestManager.GetAutoPaymentsList();
					if (resultRequest == null)
					{
						return null;
					}
					IEnumerable<RegularPayment> autoPaymentList = resultRequest.AutoPaymentsList;
					if (!autoPaymentList.Any())
					{
						return null;
					}
					// The first filter drops longOffer and scheduledTransfer. The second keeps
					// only autoPayment and autoSubscription, so after it the first filter changes
					// nothing.
					IEnumerable<RegularPayment> autoPayments = from x in autoPaymentList 
						where x.Type.Value != AutoPaymentType.longOffer && x.Type.Value != AutoPaymentType.scheduledTransfer 
						select x;
					autoPayments = from x in autoPayments 
						where x.Type.Value == AutoPaymentType.autoPayment || x.Type.Value == AutoPaymentType.autoSubscription 
						select x;
					// Only paused items, or items that are both Active and in an active/new
					// status, stay in the list.
					autoPayments = from x in autoPayments 
						where x.Status.Value == AutoPaymentStatus.Paused || x.ActiveFullCheck 
						select x;
					// Sorting relies on RegularPayment.CompareTo: active items come first, then
					// items are ordered by Name. The query is deferred and is stored without
					// ToList, so it runs again on every enumeration of the cached result.
					_autoPaymentsList = from x in autoPayments 
						orderby x
						select x;
				}
				result = _autoPaymentsList;
			}
			catch (Exception ex)
			{
				Exception ex2 = ex;
				Logger.Log(ex2.GetType().FullName, LocalizeStrings.Get("Вызвано исключение в методе {0} класса {1}:\r\n{2}"), "GetAutoPaymentListAsync", "AutoPaymentManager", Logger.GetExceptionString(ex2));
				StatusMessagesServiceHelper.ExceptionHasOccurredWhileLoadingData(this, _statusMessageService, ex2, true, LocalizeStrings.Get("автоплатежи"));
				result = null;
			}
			finally
			{
				_getAutoPaymentListSyncLock.Release();
				_statusMessageService.LoadingComplete();
			}
			return result;
		}

		/// <summary>
		/// Details are cached by autoPayment.Id. A null fetch removes the entry, so the next call
		/// tries the server again instead of keeping stale data. Every type other than autoPayment
		/// goes through the subscription request.
		/// </summary>
		public async Task<AutoPaymentDetailsResult> GetDetailsAsync(RegularPayment autoPayment, bool isMustUpdate = false)
		{
			AutoPaymentDetailsResult details;
			AutoPaymentDetailsResult result;
			try
			{
				await _getDetailsSyncLock.WaitAsync();
				if (!_details.ContainsKey(autoPayment.Id) || isMustUpdate)
				{
					_statusMessageService.LoadingBegin();
					if (autoPayment.Type.Value == AutoPaymentType.autoPayment)
					{
						details = await GetAutoPaymentDetailsAsync(autoPayment);
					}
					else
					{
						details = await GetAutoSubscriptionDetailsAsync(autoPayment);
					}
					if (details != null)
					{
						_details[autoPayment.Id] = details;
					}
					else
					{
						_details.Remove(autoPayment.Id);
					}
				}
				else
				{
					details = _details[autoPayment.Id];
				}
				result = details;
			}
			catch (Exception ex)
			{
				Exception ex2 = ex;
				Logger.Log(ex2.GetType().FullName, LocalizeStrings.Get("Вызвано исключение в методе {0} класса {1}:\r\n{2}"), "GetDetailsAsync", "AutoPaymentManager", Logger.GetExceptionString(ex2));
				StatusMessagesServiceHelper.ExceptionHasOccurredWhileLoadingData(this, _statusMessageService, ex2, true, LocalizeStrings.Get("автоплатеж"));
				result = null;
			}
			finally
			{
				_getDetailsSyncLock.Release();
				_statusMessageService.LoadingComplete();
			}
			return result;
		}

		private async Task<AutoPaymentDetailsResult> GetAutoPaymentDetailsAsync(RegularPayment autoPayment)
		{
			AutoPaymentDetailsResult result;
			AutoPaymentsAutopaymentDetailsResponse response = await _eribRequestManager.GetAutoPaymentDetails(autoPayment.Id);
			if (response == null)
			{
				result = null;
			}
			else
			{
				AutoPaymentDetailsResult details = new AutoPaymentDetailsResult();
				List<string> list = ParseAutopaymentDetails(response);
				details.header = CreateAutopaymentHeader(response, _productsManager.Products);
				details.details = list;
				result = details;
			}
			return result;
		}

		/// <summary>
		/// The header gets a debit account only when PaymentResource matches the ProductId of a
		/// known product. Otherwise the header stays empty.
		/// </summary>
		private AutoPaymentDetailsHeaderViewModel CreateAutopaymentHeader(AutoPaymentsAutopaymentDetailsResponse details, IList<IProduct> products)
		{
			AutoPaymentDetailsHeaderViewModel header = new AutoPaymentDetailsHeaderViewModel();
			if (string.IsNullOrEmpty(details.PaymentResource))
			{
				return header;
			}
			IProduct product = products?.FirstOrDefault((IProduct x) => x.ProductId == details.PaymentResource);
			if (product != null)
			{
				header.Title1 = LocalizeStrings.Get("Счет списания");
				header.Product1 = product;
			}
			return header;
		}

		/// <summary>
		/// The line order here is the order shown on screen, and it differs between the
		/// balance-reduction trigger and the other triggers. The amount line is skipped only when
		/// an amount is present and exactly zero. A null amount passes the check, and
		/// AddParamToList then drops it.
		/// </summary>
		private List<string> ParseAutopaymentDetails(AutoPaymentsAutopaymentDetailsResponse details)
		{
			List<string> result = new List<string>();
			AutoPaymentParameters parameters = details.AutoPaymentParameters;
			AddParamToList(LocalizeStrings.Get("Получатель"), details.ReceiverName, ref result);
			if (parameters == null)
			{
				return result;
			}
			if (parameters.ExecutionEventType.Value != ExecutionEventType.REDUSE_OF_BALANCE)
			{
				AddParamToList(LocalizeStrings.Get("Номер зачисления"), details.Requisite, ref result);
				AddFormatedExecutionEventDescription(parameters.ExecutionEventDescription, ref result);
				Money amount = details.Amount;
				if (amount == null || amount.Amount != 0.0)
				{
					AddParamToList(LocalizeStrings.Get("Телефон будет пополнен на"), details.Amount, ref result);
				}
				AddParamToList(LocalizeStrings.Get("Максимальный размер платежа"), parameters.FloorLimit, ref result);
				AddParamToList(LocalizeStrings.Get("Максимальная сумма за период"), parameters.TotalAmountLimit, ref result);
			}
			else
			{
				AddParamToList(LocalizeStrings.Get("Номер телефона/счета"), details.Requisite, ref result);
				Money amount2 = details.Amount;
				if (amount2 == null || amount2.Amount != 0.0)
				{
					AddParamToList(LocalizeStrings.Get("Сумма зачисления"), details.Amount, ref result);
				}
				AddFormatedExecutionEventDescription(parameters.ExecutionEventDescription, ref result);
				AddParamToList(LocalizeStrings.Get("Максимальная сумма в день"), parameters.TotalAmountLimit, ref result);
			}
			return result;
		}

		/// <summary>
		/// Swaps the localized "руб." text for the currency symbol or ISO code. Blank or
		/// whitespace-only descriptions add no line.
		/// </summary>
		private void AddFormatedExecutionEventDescription(string value, ref List<string> list)
		{
			string text = value?.Trim();
			if (!string.IsNullOrEmpty(text))
			{
				list.Add(text.Replace(LocalizeStrings.Get("руб."), CurrenciesDictionary.RUB.SymbolOrIsoCode));
			}
		}

		private async Task<AutoPaymentDetailsResult> GetAutoSubscriptionDetailsAsync(RegularPayment autoPayment)
		{
			AutoPaymentDetailsResult result;
			AutoSubscriptionAutoPaymentsDetailsResponse response = await _eribRequestManager.GetAutoSubscriptionDetails(autoPayment.Id);
			if (response == null)
			{
				result = null;
			}
			else
			{
				AutoPaymentDetailsResult details = new AutoPaymentDetailsResult();
				// InitPaymentAutoSubscription is awaited before parsing, so the response is
				// prepared before any fields are read.
				await InitPaymentAutoSubscription(response);
				List<string> list = ParseAutoSubscriptionDetails(response, autoPayment.Type.Value);
				details.header = CreateAutoSubscriptionHeader(response, _productsManager.Products);
				details.details = list;
				result = details;
			}
			return result;
		}

		private AutoPaymentDetailsHeaderViewModel CreateAutoSubscriptionHeader(AutoSubscriptionAutoPaymentsDetailsResponse details, IList<IProduct> products)
		{
			AutoPaymentDetailsHeaderViewModel header = new AutoPaymentDetailsHeaderViewModel();
			if (!string.IsNullOrEmpty(details.PaymentResource))
			{
				IProduct product = products?.FirstOrDefault((IProduct x) => x.ProductId == details.PaymentResource);
				if (product != null)
				{
					header.Title1 = LocalizeStrings.Get("Счет списания");
					header.Product1 = product;
				}
			}
			// The credit product is looked up from the first card. If there are no cards, it uses
			// the first account. If there is neither, productId is empty and normally matches no
			// product.
			AutoSubscriptionReseiverProductType paymentProduct = details.Reseiver?.PaymentProduct;
			if (paymentProduct == null)
			{
				return header;
			}
			string productId = string.Empty;
			productId = ((paymentProduct.Cards == null || paymentProduct.Cards.Length <= 0) ? ((paymentProduct.Accounts == null || paymentProduct.Accounts.Length < 1) ? string.Empty : paymentProduct.Accounts[0].ProductId) : paymentProduct.Cards[0].ProductId);
			IProduct product2 = products?.FirstOrDefault((IProduct x) => x.ProductId == productId);
			if (product2 != null)
			{
				header.Title2 = LocalizeStrings.Get("Счет зачисления");
				header.Product2 = product2;
			}
			return header;
		}

		/// <summary>
		/// Sections are appended in a fixed order: receiver, subscription details, then payment
		/// fields.
		/// </summary>
		private List<string> ParseAutoSubscriptionDetails(AutoSubscriptionAutoPaymentsDetailsResponse details, AutoPaymentType type)
		{
			List<string> result = new List<string>();
			ParseAutoSubscriptionDetailsReseiver(details.Reseiver, ref result);
			ParseAutoSubscriptionAutoSubDetails(details.AutoSubDetails, ref result);
			ParseAutoSubscriptionPaymentDetails(details.PaymentDetails, type, ref result);
			return result;
		}

		private void ParseAutoSubscriptionDetailsReseiver(AutoSubscriptionAutoPaymentReseiver reseiver, ref List<string> result)
		{
			if (reseiver == null)
			{
				return;
			}
			AddParamToList(LocalizeStrings.Get("Перевод на карту"), reseiver.CardNumber, ref result);
			AddParamToList(LocalizeStrings.Get("Наименование"), reseiver.Name, ref result);
			AddParamToList(LocalizeStrings.Get("Услуга"), reseiver.Service, ref result);
			AddParamToList(LocalizeStrings.Get("ИНН"), reseiver.Inn, ref result);
			AddParamToList(LocalizeStrings.Get("Счет"), reseiver.Account, ref result);
			AddParamToList(LocalizeStrings.Get("КПП"), reseiver.Kpp, ref result);
			if (reseiver.Bank != null)
			{
				AddParamToList(LocalizeStrings.Get("Банк получателя"), reseiver.Bank.Name, ref result);
				AddParamToList(LocalizeStrings.Get("БИК"), reseiver.Bank.Bic, ref result);
				AddParamToList(LocalizeStrings.Get("Корр. счет"), reseiver.Bank.Account, ref result);
			}
		}

		private void ParseAutoSubscriptionAutoSubDetails(AutoSubscriptionAutoSubDetails subDetails, ref List<string> result)
		{
			if (subDetails == null)
			{
				return;
			}
			AddParamToList(LocalizeStrings.Get("Дата регистрации"), subDetails.StartDate, ref result);
			AddParamToList(LocalizeStrings.Get("Дата изменения"), subDetails.UpdateDate, ref result);
			AddParamToList(LocalizeStrings.Get("Название автоплатежа"), subDetails.Name, ref result);
			AddParamToList(LocalizeStrings.Get("Тип автоплатежа"), subDetails.TypeDescription, ref result);
			AddParamToList(LocalizeStrings.Get("Оплачивать"), subDetails.ExecutionEventDescription, ref result);
			if (subDetails.Always != null)
			{
				AddParamToList(LocalizeStrings.Get("Дата ближайшего платежа"), subDetails.Always.NextPayDate, ref result);
				AddParamToList(LocalizeStrings.Get("Сумма"), subDetails.Always.Amount, ref result);
			}
			if (subDetails.Invoice != null)
			{
				AddParamToList(LocalizeStrings.Get("Ожидаемая дата оплаты счета"), subDetails.Invoice.NextPayDate, ref result);
				AddParamToList(LocalizeStrings.Get("Максимальный размер платежа"), subDetails.Invoice.MaxSumWritePerMonth, ref result);
			}
		}

		private void ParseAutoSubscriptionPaymentDetails(AutoSubscriptionPaymentDetails paymentDetails, AutoPaymentType type, ref List<string> result)
		{
			if (paymentDetails == null)
			{
				return;
			}
			if (paymentDetails.Fields != null)
			{
				Field[] fields = paymentDetails.Fields;
				// Only visible fields with a title are shown. A multi-value field shows its first
				// selected item. If nothing is selected, AddParamToList gets null and no line is
				// added.
				foreach (Field field in fields)
				{
					if (field.Visible && !string.IsNullOrEmpty(field.Title))
					{
						if (field.SingleTypeValue != null)
						{
							AddParamToList(field.Title, field.SingleTypeValue.Value, ref result);
							continue;
						}
						if (field.MultiTypeValue == null)
						{
							continue;
						}
						ValueItem[] availableValues = field.MultiTypeValue.AvailableValues;
						ValueItem valueItem = ((availableValues != null) ? availableValues.FirstOrDefault((ValueItem x) => x.Selected) : null);
						AddParamToList(field.Title, valueItem?.Value, ref result);
					}
				}
			}
			// The transfer amount appears only for autoTransfer, and this method is called only
			// for non-autoPayment types.
			if (type == AutoPaymentType.autoTransfer)
			{
				AddParamToList(LocalizeStrings.Get("Сумма перевода"), paymentDetails.Amount, ref result);
			}
		}

		/// <summary>
		/// Adds "name: value" lines. Null values, and values whose ToString is blank after
		/// trimming, are skipped. For example ("ИНН", " 123 ") becomes "ИНН: 123".
		/// </summary>
		private void AddParamToList(string name, object value, ref List<string> list)
		{
			if (value != null)
			{
				string text = value.ToString().Trim();
				if (text.Length > 0)
				{
					list.Add($"{name}: {text}");
				}
			}
		}

		/// <summary>
		/// Pages through operation history. The server is asked again only when fewer than offset
		/// items are cached. For example, with 10 cached and offset 10 it returns the cache; with
		/// offset 20 it fetches the next page and appends it. The Clean method never clears this
		/// cache.
		/// </summary>
		public async Task<List<AutoPaymentOperationViewModel>> GetOperationsAsync(RegularPayment autoPayment, int offset)
		{
			List<AutoPaymentOperationViewModel> result;
			try
			{
				await _getOperationsSyncLock.WaitAsync();
				List<AutoPaymentOperationViewModel> operations;
				if (!_operations.Keys.Contains(autoPayment.Id) || _operations[autoPayment.Id] == null || _operations[autoPayment.Id].Count < offset)
				{
					_statusMessageService.LoadingBegin();
					if (autoPayment.Type.Value == AutoPaymentType.autoPayment)
					{
						operations = await GetAutoPaymentOperationsAsync(autoPayment.Id, offset);
					}
					else
					{
						operations = await GetAutoSubscriptionOperationsAsync(autoPayment.Id, offset);
					}
					if (operations != null)
					{
						// New pages are added to the end of the cached pages. Calling twice with
						// the same uncached offset therefore stores duplicate items.
						if (_operations.Keys.Contains(autoPayment.Id) && _operations[autoPayment.Id] != null)
						{
							operations = _operations[autoPayment.Id].Concat(operations).ToList();
						}
						_operations[autoPayment.Id] = operations;
					}
				}
				else
				{
					operations = _operations[autoPayment.Id];
				}
				result = operations;
			}
			catch (Exception ex)
			{
				Exception ex2 = ex;
				Logger.Log(ex2.GetType().FullName, LocalizeStrings.Get("Вызвано исключение в методе {0} класса {1}:\r\n{2}"), "GetOperationsAsync", "AutoPaymentManager", Logger.GetExceptionString(ex2));
				StatusMessagesServiceHelper.ExceptionHasOccurredWhileLoadingData(this, _statusMessageService, ex2, true, LocalizeStrings.Get("автоплатеж"));
				result = null;
			}
			finally
			{
				_getOperationsSyncLock.Release();
				_statusMessageService.LoadingComplete();
			}
			return result;
		}

		private async Task<List<AutoPaymentOperationViewModel>> GetAutoPaymentOperationsAsync(string id, int offset)
		{
			List<AutoPaymentOperationViewModel> viewModel;
			List<AutoPaymentOperationViewModel> result;
			// The page size comes from AutoPaymentsOperationsCountLimit in configuration.
			AutoPaymentOperationsResponse response = await _eribRequestManager.GetAutoPaymentOperations(id, offset, _configurationManager.AutoPaymentsOperationsCountLimit);
			if (response == null)
			{
				result = null;
			}
			else
			{
				viewModel = new List<AutoPaymentOperationViewModel>();
				foreach (AutoPaymentOperationsOperation operation in response.Operations)
				{
					viewModel.Add(new AutoPaymentOperationViewModel
					{
						Date = GetDateString(operation.Date),
						StatusText = operation.ExecutionEventDescription,
						RejectionCause = operation.RejectDescription,
						Sum = operation.Amount.ToStringTwoDecimalPlacesWithSign(),
						IsFailed = operation.Failed,
						Commission = operation.Commission.ToStringTwoDecimalPlacesWithSign()
					});
				}
				result = viewModel;
			}
			return result;
		}

		private async Task<List<AutoPaymentOperationViewModel>> GetAutoSubscriptionOperationsAsync(string id, int offset)
		{
			List<AutoPaymentOperationViewModel> viewModel;
			List<AutoPaymentOperationViewModel> result;
			AutoSubscriptionAutoPaymentOperationsResponse response = await _eribRequestManager.GetAutoSubscriptionOperations(id, offset, _configurationManager.AutoPaymentsOperationsCountLimit);
			if (response == null)
			{
				result = null;
			}
			else
			{
				viewModel = new List<AutoPaymentOperationViewModel>();
				foreach (AutoPaymentOperation operation in response.AutoSubDictionary)
				{
					AutoPaymentOperationViewModel viewItem = new AutoPaymentOperationViewModel();
					viewItem.Date = GetDateString(operation.Date);
					AutoPaymentOperationViewModel autoPaymentOperationViewModel = viewItem;
					// Subscription operations carry no status. An empty Description counts as
					// success, and any text counts as failure, with the text used as the rejection
					// reason.
					if (string.IsNullOrEmpty(operation.Description))
					{
						autoPaymentOperationViewModel.StatusText = LocalizeStrings.Get("Автоплатеж выполнен");
						viewItem.RejectionCause = "";
						viewItem.IsFailed = false;
					}
					else
					{
						autoPaymentOperationViewModel.StatusText = LocalizeStrings.Get("Автоплатеж не выполнен");
						viewItem.RejectionCause = operation.Description;
						viewItem.IsFailed = true;
					}
					viewItem.Sum = operation.Amount.ToStringTwoDecimalPlacesWithSign();
					viewItem.Commission = operation.Commission.ToStringTwoDecimalPlacesWithSign();
					viewModel.Add(viewItem);
				}
				result = viewModel;
			}
			return result;
		}

		/// <summary>
		/// Shows "Сегодня" or "Вчера" against the local DateTime.Now date, otherwise dd.MM.yyyy.
		/// For example, yesterday's 23:59 shows as "Вчера". A null holder gives an empty string.
		/// </summary>
		private string GetDateString(DateTimeHolder dateHolder)
		{
			string result = string.Empty;
			if (dateHolder == null)
			{
				return result;
			}
			DateTime dateValue = dateHolder.Value;
			if (DateTime.Now.Date.Equals(dateValue.Date))
			{
				result = LocalizeStrings.Get("Сегодня");
			}
			else if (DateTime.Now.Date.AddDays(-1.0).Equals(dateValue.Date))
			{
				result = LocalizeStrings.Get("Вчера");
			}
			else
			{
				result = dateValue.ToString("dd.MM.yyyy");
			}
			return result;
		}

		/// <summary>
		/// Clears the list and details caches only.
		/// </summary>
		public void Clean(CleaningState state)
		{
			_autoPaymentsList = null;
			_details.Clear();
		}
	}
}
