/*
 * Builds the first-step field list for a ruble transfer to an account number. After the base
 * fields it appends, in order: the source resource, the receiver account, the receiver's name
 * parts, INN and address, the bank info, the purpose, the amount group, two hidden false flags and
 * a next-step button. If AccountFields is missing it throws ConvertToListException, but if
 * ReceiverBankInfo is missing it returns null. AddFieldAmount adds hidden currency, buy, sell and
 * exact-amount fields and wraps them in a FieldAccountBuySellAmount. That field's SetResourse is
 * attached to the source field's resource-change listener.
 */
using System.Collections.Generic;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
	public class RurPaymentAccountStep : RurPaymentStep
    {
        protected override RurPaymentReceiverSubType SubType => RurPaymentReceiverSubType.ByAccount;

        protected override List<FieldViewModel> InitialDataToList(InitialData initData)
        {
            var viewModels = base.InitialDataToList(initData);
            var InitialData = initData.RurPayment;
            var accountFields = InitialData.AccountFields;
            // This throws instead of returning null, unlike the missing bank info case below.
            if (accountFields == null)
            {
                throw new ConvertToListException("RurPaymentAccountStep accountFields is null");
            }
            // The returned field is kept so its change listener can be wired to the amount field
            // later.
            var fieldFrom = AddFieldRequired(
                accountFields.FromResource,
                viewModels,
                (FieldResource field) =>
                    {
						field.Title = LocalizeStrings.Get("Счет списания");
						field.SetPreSelectedValue(BaseFieldsParams.PreSelectedFromResource);
                    });

			AddFieldRequired(
                accountFields.ReceiverAccount,
                viewModels,
                (FieldNumber field) =>
                    {
                        // The receiver account is prefilled from InnerParam.Number.
                        field.SetPreSelectedValue(InnerParam.Number);
                    });
            AddFieldRequired(accountFields.ReceiverSurname, viewModels);
            AddFieldRequired(accountFields.ReceiverFirstName, viewModels);
            AddFieldRequired(accountFields.ReceiverPatrName, viewModels);
            AddFieldRequired(accountFields.ReceiverInn, viewModels);
            AddFieldRequired(accountFields.ReceiverAddress, viewModels);
			// Without bank info the method returns null and drops the fields built so far.
			if (accountFields.ReceiverBankInfo != null)
			{
				AddFieldBankInfo(InitialData, viewModels);
			}
			else
			{
				return null;
			}
            AddFieldRequired(
                accountFields.Ground,
                viewModels,
                (FieldP2PMessage field) =>
                    {
                        // The payment purpose is capped at 210 characters.
                        field.MaxLength = 210;
                    });
			var fieldAmount = AddFieldAmount(
                InitialData,
                viewModels,
                (FieldBuySellAmount field) =>
                    {
                        field.Prepare();
						field.Title = LocalizeStrings.Get("Сумма");
                    });

			// This can be wired only once both fields exist; choosing another source resource then
			// calls SetResourse on the amount field.
			fieldFrom.ResourceChangedListener = fieldAmount.SetResourse;
            // Both flags are hidden and sent as the string produced by false.ToLowerString().
            AddFieldRequired(
                InitialData.IsCardTransfer,
                viewModels,
                (FieldViewModel field) =>
                    {
                        field.Visible = false;
                        field.Value = false.ToLowerString();
                    }
            );
            AddFieldRequired(
                InitialData.IsErrorCurrency,
                viewModels,
                (FieldViewModel field) =>
                    {
                        field.Visible = false;
                        field.Value = false.ToLowerString();
                    }
            );
			viewModels.Add(new FieldButton(FieldButtonType.NextStepPayment));
            return viewModels;
        }

        /// <summary>
        /// The container is added to the list before its child fields, so it precedes them and
        /// holds references to them.
        /// </summary>
        private FieldBankInfo AddFieldBankInfo(RurPaymentInitialData initData, List<FieldViewModel> list)
        {
			var bankInfo = new FieldBankInfo();
            list.Add(bankInfo);
			bankInfo.Bank = AddFieldRequired(
                initData.AccountFields.ReceiverBankInfo.Bank,
                list,
                (FieldViewModel field) =>
                    {
                        field.Visible = false;
                    }
            );
			// The hidden receiver subtype field is stored as the container's Receiver.
			bankInfo.Receiver = AddFieldRequired(
                initData.ReceiverSubType,
                list,
                (FieldViewModel field) =>
                    {
						field.Visible = false;
                    }
            );
			bankInfo.ReceiverBic = AddFieldRequired(initData.AccountFields.ReceiverBankInfo.ReceiverBic, list);
			bankInfo.ReceiverCorAccount = AddFieldRequired(initData.AccountFields.ReceiverBankInfo.ReceiverCorAccount, list);
            
			return bankInfo;
        }

        private FieldBuySellAmount AddFieldAmount(RurPaymentInitialData initData, List<FieldViewModel> list, PrepareFieldViewModel<FieldBuySellAmount> action = null)
		{
			// Currency is fixed to the RUB code and hidden.
			var currency = AddFieldRequired(
                initData.BuyAmountCurrency,
                list,
                (FieldViewModel field) =>
                    {
                        field.Value = CurrenciesDictionary.RUB.Code;
                        field.Visible = false;
				    }
            );
			var buyAmount = AddFieldRequired<FieldMoney>(
                initData.BuyAmount,
                list,
                (FieldMoney field) =>
				    {
                        field.Visible = false;
                    }
            );
			var sellAmount = AddFieldRequired<FieldMoney>(
                initData.SellAmount,
                list, 
                (FieldMoney field) =>
                    {
                        field.Visible = false;
				    }
            );
			// The exact-amount mode is preselected as DestinationFieldExact and hidden.
			var exactAmount = AddFieldRequired(
                initData.ExactAmount,
                list,
                (FieldViewModel field) =>
				    {
					    field.SetPreSelectedValue(ExactAmountType.DestinationFieldExact.ToString());
					    field.Visible = false;
				    }
            );
            // The visible combined field goes after its four hidden parts, and the caller's action
            // (Prepare and Title here) is applied to it.
            return AddField<FieldBuySellAmount>(
                new FieldAccountBuySellAmount
                    {
                        Required = true,
                        BuyAmountCurrency = currency,
                        BuyAmount = buyAmount,
                        SellAmount = sellAmount,
                        ExactAmount = exactAmount
				    },
                list,
                action
            );
		}
	}
}
