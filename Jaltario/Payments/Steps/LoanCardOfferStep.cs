/*
 * Runs the credit card offer flow. The init request selects an offer by its loan and offer ids,
 * and the step then turns the server's initial data, document and check into lists of field view
 * models for each screen. The passport field callback in InitialDataToList stores a masked
 * passport number in InnerParam, and DocumentToList shows it later, so the initial data must
 * become fields before the document does. NextPrepare copies the server office codes and address
 * into the office fields before the next request. The document screen hides the raw fields behind
 * summary fields; the repeat view keeps most fields visible with their currencies, and BillToList
 * lays out the receipt.
 */
using Jaltario.Common.Extensions;
using Jaltario.Common.Managers;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Core.Services;
using Jaltario.Payments.Steps.Implementation.Loans;
using Jaltario.Payments.UI.Models.Loans;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Jaltario.Payments.Steps
{
	public class LoanCardOfferStep : PayStep<LoanCardOfferParams>
	{
		/// <summary>
		/// Инициализация шага: первый запрос на сервер по получению начальных данных
		/// </summary>
		protected override async Task<PaymentResponse> InternalInit()
		{
			// With no card offer options there are no ids to select, so null is returned and no
			// request is sent.
			return InnerParam.CardOfferOptions == null ? null :
				(await EribRequestManager.LoanCardOfferSelect(InnerParam.CardOfferOptions.LoanId, InnerParam.CardOfferOptions.OfferId));
		}

		/// <summary>
		/// Подготовка к следующему шагу: установка визуальных значений видимых полей.
		/// </summary>
		protected override async Task<bool> NextPrepare(PaymentResponse previousResponse, IEnumerable<FieldViewModel> previousFields)
		{
			// The field names in the initial data locate the office fields that were shown, and
			// the server office values overwrite them, so the next request carries its Tb, Osb,
			// Vsp and address.
			LoanCardOfferInitialData initData = previousResponse.InitialData.LoanCardOffer;
			//внутренние поля
			FindViewModel(previousFields, initData.Tb).Value = InnerParam.ServerOffice.Tb;
			FindViewModel(previousFields, initData.Osb).Value = InnerParam.ServerOffice.Osb;
			FindViewModel(previousFields, initData.Vsp).Value = InnerParam.ServerOffice.Vsp;
			FindViewModel(previousFields, initData.Place).Value = InnerParam.ServerOffice.Address;
			return true;
		}

		/// <summary>
		/// Отдаем контейнер полей. Результат работы метода: заполняется свойство Container.Fields, из которого затем во viewmodel будут браться значения
		/// </summary>
		protected override List<FieldViewModel> InitialDataToList(InitialData initData)
		{
			LoanCardOfferInitialData loanCardOffer = initData.LoanCardOffer;
			if (loanCardOffer == null)
			{
				return null;
			}
			var list = new List<FieldViewModel>();

			//Паспорт
			AddFieldRequired(loanCardOffer.PassportNumber, list, field =>
			{
				if (!string.IsNullOrEmpty(field.Value))
				{
					var resultPasportNumber = string.Empty;
					// Digits only: "45 12 345678" becomes "4512345678", so the first two digits
					// give "45** ****".
					string restultPasportRegex = new Regex("[^0-9]").Replace(field.Value, "");
					if (restultPasportRegex.Length > 2)
					{
						resultPasportNumber = restultPasportRegex.Substring(0, 2) + "** ****";
					}
					if (restultPasportRegex.Length > 4)
					{
						// Appends the digits at Length-3 and Length-2, so "4512345678" ends as
						// "45** ****67"; 3 or 4 digits keep only the head, and 2 or fewer leave an
						// empty string.
						resultPasportNumber = resultPasportNumber + restultPasportRegex.Substring(restultPasportRegex.Length - 3, 2);
					}
					// The masked number is set only here and is read by DocumentToList for the
					// passport summary card.
					InnerParam.MaskedPasportNumber = resultPasportNumber;
				}
			});

			//Кредитная карта
			AddFieldRequired(loanCardOffer.Loan, list);
			AddFieldRequired(loanCardOffer.OfferId, list);
			AddField(loanCardOffer.ChangeLimit, list);
			AddFieldRequired(loanCardOffer.IdWay, list);

			//Отделение выдачи
			AddFieldRequired(loanCardOffer.Tb, list);
			AddFieldRequired(loanCardOffer.Osb, list);
			AddFieldRequired(loanCardOffer.Vsp, list);
			AddField(loanCardOffer.Place, list);

			//скрытые поля для отправки документа
			AddFieldRequired(loanCardOffer.OfferType, list);
			AddFieldRequired(loanCardOffer.DocumentNumber, list);
			AddFieldRequired(loanCardOffer.DocumentDate, list);
			AddFieldRequired(loanCardOffer.CreditCard, list);
			AddField(loanCardOffer.InterestRate, list);
			AddField(loanCardOffer.FirstYearPayment, list);
			AddField(loanCardOffer.FirstYearPaymentCurrency, list);
			AddField(loanCardOffer.NextYearPayment, list);
			AddField(loanCardOffer.NextYearPaymentCurrency, list);
			// As a list, the amount defaults to the largest available value; with no values it is
			// left untouched.
			var amount = AddField<FieldList>(loanCardOffer.Amount, list, (field) =>
			{
				if (field.AvailableValues.Count == 0)
				{
					return;
				}
				try
				{
					// If any value fails to parse, the catch marks the first available value as
					// selected instead of the maximum.
					var maxValue = field.AvailableValues.Max(x => x.Value.ParseServer());
					field.Value = maxValue.ToString();
				}
				catch (System.Exception e)
				{
					Log.Debug("LoanCardOfferStep", e);
					//проставляем в первое
					field.AvailableValues[0].Selected = true;
				}
			});
			// When the typed add gives null, the amount is added again through the plain required
			// path, so the form still carries it.
			if (amount == null)
			{
				AddFieldRequired(loanCardOffer.Amount, list);
			}
			AddFieldRequired<FieldCurrency>(loanCardOffer.Currency, list);

			//Поля из устройства пользователя
			AddFieldRequired(loanCardOffer.SurName, list);
			AddFieldRequired(loanCardOffer.FirstName, list);
			AddFieldRequired(loanCardOffer.PatrName, list);
			AddField(loanCardOffer.Duration, list);

			//Кнопка показать/скрыть детали
			list.Add(new FieldButton(FieldButtonType.InitialData));
			return list;
		}

		/// <summary>
		/// Отдаем контейнер полей. Результат работы метода: заполняется свойство Container.Fields, из которого затем во viewmodel будут браться значения
		/// </summary>
		protected override List<FieldViewModel> DocumentToList(Document document)
		{
			LoanCardOfferDocument loanCardOffer = document.LoanCardOfferDocument;
			if (loanCardOffer == null)
			{
				return null;
			}
			var list = new List<FieldViewModel>();
			//скрытые поля для отправки документа
			AddFieldRequired(loanCardOffer.DocumentNumber, list);
			AddFieldRequired(loanCardOffer.DocumentDate, list);
			AddFieldRequired(loanCardOffer.CreditCard, list);
			AddField(loanCardOffer.InterestRate, list);
			AddField(loanCardOffer.FirstYearPaymentCurrency, list);
			AddField<FieldMoney>(loanCardOffer.FirstYearPayment, list);
			AddField(loanCardOffer.NextYearPaymentCurrency, list);
			AddField<FieldMoney>(loanCardOffer.NextYearPayment, list);
			AddFieldRequired<FieldCurrency>(loanCardOffer.Currency, list);
			AddFieldRequired<FieldMoney>(loanCardOffer.Amount, list);

			//Поля из устройства пользователя
			string userName = AddUserNameFields(loanCardOffer, ref list);

			//Отделение выдачи
			FieldViewModel place = AddFieldRequired(loanCardOffer.Place, list, (field) => { field.Value = field.Value.Trim(); });

			//Детали предложения
			FieldViewModel duration = AddFieldRequired(loanCardOffer.Duration, list, (field) => { field.Value = field.Value.Trim(); });

			// Hides every field added so far, namely the raw document fields, the name parts,
			// place and duration. The summary cards below are added after this loop, so it does
			// not touch them.
			foreach (var item in list)
			{
				item.Visible = false;
			}

			//Поля из устройства пользователя
			var passportDataField = new FieldLoanCardOffer
			{
				Title = LocalizeStrings.Get("Паспортные данные"),
				Value = userName,
				SecondValue=InnerParam.MaskedPasportNumber,
				HelpText = LocalizeStrings.Get("CheckYourPassportData")
			};
			// Shows the name built by AddUserNameFields together with the masked passport number
			// from the initial data step.
			list.Add(passportDataField);

			//Детали предложения
			var detailsSubField = new FieldLoanCardOfferOtherDetails(InnerParam.CardOfferOptions)
			{
				Title = LocalizeStrings.Get("Кредитная карта")
			};
			list.Add(detailsSubField);

			//Отделение выдачи:
			var locationSubField = new FieldLoanCardOffer
			{
				Title = LocalizeStrings.Get("Отделение выдачи"),
				Value = !string.IsNullOrEmpty(place?.Value) ? place.Value : InnerParam.ServerOffice.Address,
				HelpText = duration?.Value
			};
			// The office card uses the trimmed place from the document and falls back to the
			// server office address when the place is empty; the trimmed duration serves as its
			// help text.
			list.Add(locationSubField);

			//Карта отделения:
			var locationImage = new FieldMapImage(InnerParam.InternalOffice?.Coordinate);
			// The coordinate is null when no internal office is set.
			list.Add(locationImage);

			return list;
		}

		/// <summary>
		/// Unlike DocumentToList, this keeps most fields visible and hides only the document
		/// number, date and name parts; money fields get their currency from the matching currency
		/// fields.
		/// </summary>
		protected override List<FieldViewModel> RepeatDocumentToList(Document document)
		{
			LoanCardOfferDocument loanCardOffer = document.LoanCardOfferDocument;
			if (loanCardOffer == null)
			{
				return null;
			}
			var list = new List<FieldViewModel>();
			//скрытые поля для отправки документа
			AddFieldRequired(loanCardOffer.DocumentNumber, list, field => { field.Visible = false; });
			AddFieldRequired(loanCardOffer.DocumentDate, list, field => { field.Visible = false; });
			AddFieldRequired(loanCardOffer.CreditCard, list);
			AddField(loanCardOffer.InterestRate, list);

			AddField<FieldMoney>(loanCardOffer.FirstYearPayment, list, field =>
			{
				// The currency model is built only to read its ISO code and is never added to the
				// list.
				var firstYearCurrencyModel = CreateFieldViewModel(loanCardOffer.FirstYearPaymentCurrency);
				if (!string.IsNullOrEmpty(firstYearCurrencyModel?.Value))
				{
					field.SetCurrency(CurrenciesDictionary.GetByIsoCode(firstYearCurrencyModel.Value));
				}
			});
			AddField<FieldMoney>(loanCardOffer.NextYearPayment, list, field =>
			{
				var nextYearCurrencyModel = CreateFieldViewModel(loanCardOffer.NextYearPaymentCurrency);
				if (!string.IsNullOrEmpty(nextYearCurrencyModel?.Value))
				{
					field.SetCurrency(CurrenciesDictionary.GetByIsoCode(nextYearCurrencyModel.Value));
				}
			});

			AddFieldRequired<FieldMoney>(loanCardOffer.Amount, list, field =>
			{
				var currencyModel = CreateFieldViewModel(loanCardOffer.Currency);
				if (!string.IsNullOrEmpty(currencyModel?.Value))
				{
					field.SetCurrency(CurrenciesDictionary.GetByIsoCode(currencyModel.Value));
				}
			});

			//Поля из устройства пользователя
			string userName = AddUserNameFields(loanCardOffer, ref list);
			// The separate full-name field is added only when at least one name part had a value.
			if (!string.IsNullOrEmpty(userName))
			{
				AddField<FieldString>(new FieldString { Visible = true, Value = userName, Title = LocalizeStrings.Get("ФИО") }, list);
			}

			//Отделение выдачи
			AddFieldRequired(loanCardOffer.Place, list, (field) => { field.Value = field.Value.Trim(); });
			AddFieldRequired(loanCardOffer.Duration, list, (field) => { field.Value = field.Value.Trim(); });
			return list;
		}

		/// <summary>
		/// Hides the surname, first name and patronymic fields and builds a display name from them
		/// in that order.
		/// </summary>
		private string AddUserNameFields(LoanCardOfferDocument obj, ref List<FieldViewModel> list)
		{
			string userName = string.Empty;
			AddFieldRequired(obj.SurName, list, field =>
			{
				field.Visible = false;
				if (!string.IsNullOrEmpty(field.Value))
				{
					// Only the surname's first letter is used: "Petrov", "Ivan", "Sergeevich" give
					// "P. Ivan Sergeevich ", with a trailing space. Empty parts are skipped.
					userName += field.Value.Trim().FirstOrDefault() + ". ";
				}
			});
			AddFieldRequired(obj.FirstName, list, field =>
			{
				field.Visible = false;
				if (!string.IsNullOrEmpty(field.Value))
				{
					userName += field.Value.Trim() + " ";
				}
			});
			AddFieldRequired(obj.PatrName, list, field =>
			{
				field.Visible = false;
				if (!string.IsNullOrEmpty(field.Value))
				{
					userName += field.Value.Trim() + " ";
				}
			});
			// The result holds whatever the three callbacks appended by this point, and it is
			// empty if every part was empty.
			return userName;
		}

		/// <summary>
		/// Формирует кнопку подтверждения.
		/// </summary>
		protected override FieldButton GetConfirmButton()
		{
			// The confirm button's localized label reads "Заказать карту" ("Order card").
			return new FieldButton(FieldButtonType.Confirm, LocalizeStrings.Get("Заказать карту"));
		}

		/// <summary>
		/// На основании ответа от сервера формирует поля чека (список пар ключ-значение).
		/// Поля чека выводятся в один столбец под письмом об успешном выполнении операции.
		/// </summary>
		public override bool BillToList(DocumentCheck documentCheck, List<FieldViewModel> list)
		{
			LoanCardOfferCheck loanCardOffer = documentCheck.LoanCardOfferCheck;
			if (loanCardOffer == null)
			{
				// False means the check has no card offer section, and nothing is added to the
				// list.
				return false;
			}
			// Receipt rows follow this order: card and amount, rate, service terms, name parts,
			// then office and issue time.
			AddBillField(loanCardOffer.CardName, list);
			AddBillField(loanCardOffer.Amount, list);
			AddBillField(loanCardOffer.InterestRate, list);
			//шаблоны о первом и втором годе
			AddBillField(loanCardOffer.FirstYearService, list);
			AddBillField(loanCardOffer.NextYearService, list);

			AddBillField(loanCardOffer.SurName, list);
			AddBillField(loanCardOffer.FirstName, list);
			AddBillField(loanCardOffer.PatrName, list);

			AddBillField(loanCardOffer.Office, list);
			AddBillField(loanCardOffer.IssueTime, list);
			return true;
		}
	}
}
