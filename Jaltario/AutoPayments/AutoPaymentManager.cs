/*
 * Turns auto-payment and auto-subscription detail responses into display data: header view models
 * that pair a debit product and, for subscriptions, a credit product from a supplied product list,
 * and lists of "label: value" lines. Every value passes through AddParamToList, which drops null
 * or blank values, so the output holds only the fields that have content. The instance also holds
 * a cached payment list, a string-keyed details cache and a string-keyed operations cache, plus
 * three one-slot semaphores. Clean resets the list and the details cache, while the operations
 * cache is left as it is.
 */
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
        /// <summary>
        /// Each of the three semaphores is created with an initial and maximum count of 1, so each
        /// admits one holder at a time.
        /// </summary>
        private readonly SemaphoreSlim _getAutoPaymentListSyncLock;
        private readonly SemaphoreSlim _getDetailsSyncLock;
        private readonly SemaphoreSlim _getOperationsSyncLock;
        /// <summary>
        /// Set to null by Clean.
        /// </summary>
        private IEnumerable<RegularPayment> _autoPaymentsList;
        /// <summary>
        /// Emptied by Clean, unlike _operations.
        /// </summary>
        private readonly Dictionary<string, AutoPaymentDetailsResult> _details;
        private readonly Dictionary<string, List<AutoPaymentOperationViewModel>> _operations;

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
		/// The header stays empty when PaymentResource is null or empty, or when no product has
		/// that ProductId. A null products list also yields no match, because of the ?. call. Only
		/// the first slot (Title1/Product1) is ever filled here.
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
		/// The receiver line is added before the parameters check, so with no parameters the result
		/// holds at most that one line. The two branches list their fields in different orders and
		/// with different labels.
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
				// A line is skipped only when an amount exists and equals exactly 0.0. A null
				// amount passes this test, but AddParamToList then drops it.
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
		/// The description is added as a bare line with no label. After trimming, the localized
		/// currency word is swapped for the RUB symbol or ISO code, and whitespace-only input adds
		/// nothing.
		/// </summary>
		private void AddFormatedExecutionEventDescription(string value, ref List<string> list)
		{
			string text = value?.Trim();
			if (!string.IsNullOrEmpty(text))
			{
				list.Add(text.Replace(LocalizeStrings.Get("руб."), CurrenciesDictionary.RUB.SymbolOrIsoCode));
			}
		}

		/// <summary>
		/// The first slot is filled the same way as in CreateAutopaymentHeader. The second slot
		/// names the product the money is credited to, taken from the receiver's payment product.
		/// </summary>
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
			AutoSubscriptionReseiverProductType paymentProduct = details.Reseiver?.PaymentProduct;
			if (paymentProduct == null)
			{
				return header;
			}
			string productId = string.Empty;
			// A card wins over an account. For example, with no cards and accounts [A, B],
			// productId is A's ProductId. With neither cards nor accounts it stays string.Empty.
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
		/// Lines come in a fixed order: receiver, then subscription details, then payment fields.
		/// Each helper returns without adding anything when its part is null.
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
			// Bank lines appear only when a bank object is present, and each one is still skipped
			// if blank.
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
			// The Always and Invoice blocks are checked on their own, so both, either or neither
			// may add lines.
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
				foreach (Field field in fields)
				{
					// Only fields that are visible and have a title are shown. A single value
					// takes priority over a multi-value.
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
						// For a multi-value field, the first item marked Selected is shown. If
						// none is selected or the array is null, valueItem is null and no line is
						// added.
						ValueItem valueItem = ((availableValues != null) ? availableValues.FirstOrDefault((ValueItem x) => x.Selected) : null);
						AddParamToList(field.Title, valueItem?.Value, ref result);
					}
				}
			}
			// The amount is listed only for autoTransfer payments.
			if (type == AutoPaymentType.autoTransfer)
			{
				AddParamToList(LocalizeStrings.Get("Сумма перевода"), paymentDetails.Amount, ref result);
			}
		}

		/// <summary>
		/// Formats a line as "name: text" using value.ToString(), trimmed. For example, ("Name", "
		/// Gas  ") gives "Name: Gas". Null values and values that are empty after trimming add
		/// nothing.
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
		/// Compares only the date parts against the local DateTime.Now. A null holder gives an
		/// empty string.
		/// </summary>
		private string GetDateString(DateTimeHolder dateHolder)
		{
			string result = string.Empty;
			if (dateHolder == null)
			{
				return result;
			}
			DateTime dateValue = dateHolder.Value;
			// If today is the 10th, a value on the 10th gives the localized "today" word, one on
			// the 9th gives "yesterday", and one on the 8th gives "08.MM.yyyy".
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

		public void Clean(CleaningState state)
		{
			_autoPaymentsList = null;
			_details.Clear();
		}
	}
}
