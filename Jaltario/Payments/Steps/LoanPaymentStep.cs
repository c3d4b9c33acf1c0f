using Jaltario.Common.Extensions;
using Jaltario.Common.Utils;
using Jaltario.Core.Services;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;
using System.Collections.Generic;

namespace Jaltario.Payments.Steps
{
	public class LoanPaymentStep : PayStep<LoanPaymentParams>
	{
		/// <summary>
		/// Отдаем контейнер полей. Результат работы метода: заполняется свойство Container.Fields, из которого затем во viewmodel будут браться значения
		/// </summary>
		protected override List<FieldViewModel> InitialDataToList(InitialData initData)
		{
			var loanPaymentData = initData.LoanPayment;
			if (loanPaymentData == null)
			{
				return null;
			}
			var list = new List<FieldViewModel>();

			//Списание со счетов
			AddFieldRequired<FieldResource>(loanPaymentData.AvailableFromResources, list, field =>
			{
				field.Title = LocalizeStrings.Get("Счет списания");
			});

			//Кредитный договор
			var loan = AddFieldRequired<FieldResource>(loanPaymentData.AvailableLoanResources, list, field =>
			{
				// Preselects the loan passed into the wizard, if any, before the amount field
				// binds to it.
				field.SetPreSelectedValue(BaseFieldsParams.PreSelectedToResource);
			});

			AddFieldRequired<FieldMoney>(loanPaymentData.Amount, list, (field) =>
			{
				//при выборе кредита пересчитывается список валют и доступных сумм
				loan.ResourceChangedListener = field.SetResourceCurrency;
			});
			list.Add(new FieldButton(FieldButtonType.InitialData));

			return list;
		}

		/// <summary>
		/// Отдаем контейнер полей. Результат работы метода: заполняется свойство Container.Fields, из которого затем во viewmodel будут браться значения
		/// </summary>
		protected override List<FieldViewModel> DocumentToList(Document document)
		{
			var loanPaymentData = document.LoanPaymentDocument;
			if (loanPaymentData == null)
			{
				return null;
			}
			var list = new List<FieldViewModel>();
			AddFieldRequired<FieldResource>(loanPaymentData.FromResource, list, field => { field.Title = LocalizeStrings.Get("Счет списания"); });
			var loan = AddFieldRequired<FieldResource>(loanPaymentData.Loan, list);

			// The currency comes from the loan already selected in the document; with no selection
			// a null currency is passed.
			AddFieldRequired<FieldMoney>(loanPaymentData.Amount, list, (field) =>
			{
				//установка в поле суммы валюты кредита
				field.SetCurrency(loan.SelectedItem?.Currency);
			});

			return list;
		}

		/// <summary>
		/// На основании ответа от сервера формирует поля чека (список пар ключ-значение).
		/// Поля чека выводятся в один столбец под письмом об успешном выполнении операции.
		/// </summary>
		public override bool BillToList(DocumentCheck documentCheck, List<FieldViewModel> list)
		{
			// Returning false signals that this check type does not belong to this step.
			LoanPaymentCheck loanPayment = documentCheck.LoanPaymentCheck;
			if (loanPayment == null)
			{
				return false;
			}
			// The order of these calls is the order of the receipt lines, listing the repayment
			// breakdown before the total amount.
			AddBillField(loanPayment.FromAccountSelect, list);
			AddBillField(loanPayment.AgreementNumber, list);
			AddBillField(loanPayment.LoanAccountNumber, list);
			AddBillField(loanPayment.Office, list);
			AddBillField(loanPayment.OtherCostsAmount, list);
			AddBillField(loanPayment.PenaltyDelayDebtAmount, list);
			AddBillField(loanPayment.PenaltyDelayPercentAmount, list);
			AddBillField(loanPayment.PenaltyUntimelyInsurance, list);
			AddBillField(loanPayment.DelayedPercentsAmount, list);
			AddBillField(loanPayment.InterestsAmount, list);
			AddBillField(loanPayment.DelayedDebtAmount, list);
			AddBillField(loanPayment.PrincipalAmount, list);
			AddBillField(loanPayment.Amount, list);
			return true;
		}
	}
}
