/*
 * Runs the deposit-opening payment flow on top of PayStep. InternalInit asks the server to start
 * an account-opening claim for the chosen deposit. InitialDataToList turns the returned initial
 * data into field view models: mostly hidden server fields, plus visible amount, currency, rate
 * and term fields. NextPrepare later finds those same field objects by their init-data keys, sends
 * their values in a product-info request and writes the returned rate, minimum balance, subtype
 * and minimum fee back into them. DocumentToList builds the confirmation view of the created
 * claim, with an agreement checkbox tied to ConfirmButton. GetAggreements and BillToList supply
 * the deposit terms and the receipt fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.DepositOpening;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
    /// <summary>
    /// InnerParam is typed as AccountOpeningParams; its Deposit and DepositProperties feed both the
    /// init request and most of the field defaults below.
    /// </summary>
    public class AccountOpeningStep : PayStep<AccountOpeningParams>
    {
        /// <summary>
        /// Every open and closing date is parsed and printed with this pattern and the ru-RU
        /// culture. ParseExact throws on a value in any other shape, so the server values must
        /// match it exactly.
        /// </summary>
        private const string DateFormat = "dd.MM.yyyy";


        /// <summary>
        /// Localized text shown once the step has succeeded.
        /// </summary>
        protected override string SuccessStatusText => LocalizeStrings.Get("Вклад успешно открыт");

        protected override async Task<PaymentResponse> InternalInit()
        {
            var deposit = InnerParam.Deposit;
            // A segment is sent only when the promo rate is requested and a promo code exists. For
            // example, UsePromoRate true with a code whose Segment is 3 sends 3. UsePromoRate
            // false sends 0 even when a promo code is set.
            int segment = deposit.UsePromoRate && deposit.PromoCode != null ? deposit.PromoCode.Segment : 0;
            var response = await EribRequestManager.AccountOpeningClaimInit(
                deposit.DepositType,
                deposit.DepositId,
                deposit.DepositGroup,
                segment,
                deposit.UsePromoRate);
            return response;
        }

        /// <summary>
        /// Mutates the field view models in previousFields in place, so the updated values live on
        /// in the same objects. Returns false, changing nothing, when the product-info call reports
        /// a non-zero status.
        /// </summary>
        protected override async Task<bool> NextPrepare(PaymentResponse previousResponse, IEnumerable<FieldViewModel> previousFields)
        {
            var initData = previousResponse.InitialData.AccountOpeningClaim;
            var custType = FindViewModel(previousFields, initData.DepositType);
            var depositId = FindViewModel(previousFields, initData.DepositId);
            var depositGroup = FindViewModel(previousFields, initData.DepositGroup);
            var openDate = FindViewModel(previousFields, initData.OpenDate);
            var toResCurFieldViewModel = FindViewModel(previousFields, initData.ToResourceCurrency);
            // The segment and use-promo fields are looked up only when the init data carries a
            // Segment key. Otherwise both stay null, and null is passed for both request
            // arguments.
            var segmentFieldViewModel = initData.Segment != null ? FindViewModel(previousFields, initData.Segment) : null;
            var usePromoFieldViewModel = initData.Segment != null ? FindViewModel(previousFields, initData.UsePromoRate) : null;
            // With no Period (a perpetual deposit), the term and amount arguments are empty
            // strings. Otherwise the term is a Period built from the years, months and days
            // fields, and int.Parse throws if any of them is empty or not a number. For the
            // amount, the WithMinimumBalance field value is compared with true.ToLowerString(). On
            // a match the MinDepositBalance field's value is sent; otherwise the BuyAmount field's
            // value is sent.
            var depositsResp = initData.Period == null ? await EribRequestManager.DepositsProductsTypeInfo(custType.Value, depositId.Value, depositGroup.Value, openDate.Value, toResCurFieldViewModel.Value, "", "", segmentFieldViewModel?.Value, usePromoFieldViewModel?.Value) : await EribRequestManager.DepositsProductsTypeInfo(
                    custType.Value,
                    depositId.Value,
                    depositGroup.Value,
                    openDate.Value,
                    toResCurFieldViewModel.Value,
                    new Period(
                        int.Parse(FindViewModel(previousFields, initData.Period.PeriodYears).Value),
                        int.Parse(FindViewModel(previousFields, initData.Period.PeriodMonths).Value),
                        int.Parse(FindViewModel(previousFields, initData.Period.PeriodDays).Value)
                    ).ToString(),
                    FindViewModel(previousFields, FindViewModel(previousFields, initData.WithMinimumBalance).Value == true.ToLowerString() ? initData.MinDepositBalance : initData.BuyAmount).Value,
                    segmentFieldViewModel?.Value, usePromoFieldViewModel?.Value);
            // Any non-zero status code aborts before any field is written.
            if (depositsResp.Status.Code != 0)
            {
                return false;
            }
            // Rate and minimum balance are copied only for term deposits and only when non-empty,
            // so an empty value in the response leaves the earlier field value in place.
            if (initData.Period != null)
            {
                if (!string.IsNullOrEmpty(depositsResp.InterestRate))
                {
                    FindViewModel(previousFields, initData.InterestRate).Value = depositsResp.InterestRate;
                }
                if (!string.IsNullOrEmpty(depositsResp.MinDepositBalance))
                {
                    FindViewModel(previousFields, initData.MinDepositBalance).Value = depositsResp.MinDepositBalance;
                }
            }
            // Only null is skipped here, so an empty subtype string still overwrites the field.
            // MinAdditionalFee below, by contrast, is skipped when empty.
            if (depositsResp.DepositSubType != null)
            {
                FindViewModel(previousFields, initData.DepositSubType).Value = depositsResp.DepositSubType;
            }
            if (!string.IsNullOrEmpty(depositsResp.MinAdditionalFee))
            {
                FindViewModel(previousFields, initData.MinAdditionalFee).Value = depositsResp.MinAdditionalFee;
            }
            return true;
        }

        /// <summary>
        /// Returns null when the initial data has no account-opening claim part. Otherwise it
        /// builds the full field list for the entry screen.
        /// </summary>
        protected override List<FieldViewModel> InitialDataToList(InitialData initData)
        {
            AccountOpeningClaimInitialData accountOpeningDocument = initData.AccountOpeningClaim;
            if (accountOpeningDocument == null)
            {
                return null;
            }

            var list = new List<FieldViewModel>();

            // Kept so that the BuyAmount and MinDepositBalance callbacks further down can read its
            // value. The null-conditional checks there cover the case where this returns null.
            FieldViewModel withMinimumBalanceField = AddFieldRequired(accountOpeningDocument.WithMinimumBalance, list, field =>
            {
                field.Visible = false;
            });

            AddFieldRequired(accountOpeningDocument.DocumentNumber, list, field =>
            {
                field.Visible = false;
            });
            AddFieldRequired(accountOpeningDocument.DocumentDate, list, field =>
            {
                field.Visible = false;
            });
            AddFieldRequired(accountOpeningDocument.DepositName, list, field =>
            {
                field.Visible = false;
            });
            AddFieldRequired(accountOpeningDocument.NeedInitialFee, list, field =>
            {
                field.Visible = false;
            });
            AddFieldRequired(accountOpeningDocument.IsPension, list, field =>
            {
                field.Visible = false;
            });

            AddFieldRequired(accountOpeningDocument.ExactAmount, list, field =>
            {
                field.Visible = false;
                // The server-provided value is replaced unconditionally with
                // ExactAmountType.DestinationFieldExact.
                field.Value = ExactAmountType.DestinationFieldExact.ToString();
            });
            // These five hidden fields exist only for term deposits, whose initial data carries a
            // Period.
            if (accountOpeningDocument.Period != null)
            {
                AddField(accountOpeningDocument.Course, list, field =>
                {
                    field.Visible = false;
                });
                AddField(accountOpeningDocument.SellAmount, list, field =>
                {
                    field.Visible = false;
                });
                AddField(accountOpeningDocument.OperationCode, list, field =>
                {
                    field.Visible = false;
                });
                AddField(accountOpeningDocument.Period.TermType, list, field =>
                {
                    field.Visible = false;
                });
                AddField(accountOpeningDocument.InterestRate, list, field =>
                {
                    field.Visible = false;
                });
            }
            AddFieldRequired(accountOpeningDocument.DepositId, list, field =>
            {
                field.Visible = false;
            });
            AddFieldRequired(accountOpeningDocument.DepositGroup, list, field =>
            {
                field.Visible = false;
            });
            AddFieldRequired(accountOpeningDocument.DepositType, list, field =>
            {
                field.Visible = false;
            });
            AddFieldRequired(accountOpeningDocument.DepositSubType, list, field =>
            {
                field.Visible = false;
            });
            AddFieldRequired(accountOpeningDocument.MinAdditionalFee, list, field =>
            {
                field.Visible = false;
            });

			// Kept as a typed FieldList so that it can be combined with the card-source field into
			// the FieldAccountPercentTransfer added further down.
			FieldList dkzViewModel = AddField(accountOpeningDocument.PercentTransferSource, list, (FieldList field) =>
			{
				field.Visible = false;
			});

			AddField(accountOpeningDocument.ClosingDate, list, (FieldDate field) =>
			{
				// The closing date is computed from now plus the selected period and stored in
				// dd.MM.yyyy form. It is also locked and hidden.
				field.Value = InnerParam.DepositProperties.SelectedPeriod.EndDate(DateTimeOffset.Now).Date.ToString(DateFormat, new CultureInfo("ru-RU"));
				field.Visible = false;
				field.Editable = false;
			});
            AddField(accountOpeningDocument.Segment, list, field =>
            {
                field.Visible = false;
            });
            AddField(accountOpeningDocument.UsePromoRate, list, field =>
            {
                field.Visible = false;
            });
            var fromResource = AddField(accountOpeningDocument.FromResource, list, (FieldResource field) =>
            {
                // The debit account is shown only for term deposits and stays hidden for perpetual
                // ones.
                field.Visible = accountOpeningDocument.Period != null;
                field.Title = LocalizeStrings.Get("Счет списания");
            });
            var buyAmount = AddFieldRequired(accountOpeningDocument.BuyAmount, list, (FieldMoney field) =>
            {
                field.Visible = true;
                field.SetCurrency(InnerParam.DepositProperties.SelectedCurrency);
                field.SetPreSelectedValue(InnerParam.DepositProperties.StartSum.ToString());
                // The amount is prefilled with StartSum in the selected currency. It is editable
                // only when WithMinimumBalance equals true.ToLowerString(); otherwise it stays
                // fixed at the prefilled sum.
                field.Editable = withMinimumBalanceField?.Value == true.ToLowerString();
                field.ValidateMessage = LocalizeStrings.Get("Пожалуйста, введите сумму зачисления.");
            });
            AddField(accountOpeningDocument.MinDepositBalance, list, (FieldMoney field) =>
            {
                // Shown only in the minimum-balance case. It is always read-only and prefilled
                // with the same StartSum.
                field.Visible = withMinimumBalanceField?.Value == true.ToLowerString();
                field.SetCurrency(InnerParam.DepositProperties.SelectedCurrency);
                field.SetPreSelectedValue(InnerParam.DepositProperties.StartSum.ToString());
                field.Editable = false;
            });
            var toResourceCurrency = AddFieldRequired(accountOpeningDocument.ToResourceCurrency, list, (FieldCurrency field) =>
            {
                field.Value = InnerParam.DepositProperties.SelectedCurrency.Code;
                field.Visible = true;
                field.Editable = false;
            });
            // A display-only rate built from InnerParam.Rate. It is not bound to any server field.
            FieldString rate = new FieldString()
            {
                DisplayValue = $"{InnerParam.Rate} %",
                Title = LocalizeStrings.Get("Процентная ставка"),
                Visible = true
            };
            AddField(rate, list);
            // Stays default(DateTimeOffset) until the OpenDate callback below parses the server
            // value into it. The term period further down reads whatever value it holds at that
            // point.
            DateTimeOffset openDate = new DateTimeOffset();
            FieldViewModel openDateField = AddFieldRequired(accountOpeningDocument.OpenDate, list, (FieldViewModel field) =>
            {
                // Throws if the server's open date is null or not in dd.MM.yyyy form.
                openDate = DateTimeOffset.ParseExact(field.Value, DateFormat, new CultureInfo("ru-RU"));
                field.Visible = true;
                field.Editable = false;
            });
            string periodPresent;
            Period period = null;
            // A perpetual deposit shows a localized label. A term deposit shows the closing date
            // followed by the period between the open date and that closing date.
            if (accountOpeningDocument.Period == null)
            {
                periodPresent = LocalizeStrings.Get("Бессрочный");
            }
            else
            {
                var closeDate = InnerParam.DepositProperties.SelectedPeriod.EndDate(DateTimeOffset.Now);
                // Also stored in period so that the hidden days, months and years fields at the
                // end can be filled from it.
                period = new Period(openDate, closeDate);
                periodPresent = $"{closeDate.ToString(DateFormat)} ({period.ToStringPresent()})";
            }
            FieldString periodField = new FieldString
            {
                Visible = true,
                Editable = false,
                Title = LocalizeStrings.Get("Срок вклада"),
                Value = periodPresent
            };
            AddField(periodField, list);


			FieldResource pctResField = AddField(accountOpeningDocument.PercentTransferCardSource, list, (FieldResource field) =>
			{
				field.Visible = false;
			});
			// Added straight to the list without AddField, so no callback runs for it. It wraps
			// both percent-transfer source fields.
			list.Add(new FieldAccountPercentTransfer(dkzViewModel, pctResField));
			list.Add(new FieldButton(FieldButtonType.AgreementButton));

			// For perpetual deposits both Period and period are null, so these three calls receive
			// a null field and a null value.
			AddField(accountOpeningDocument.Period?.PeriodDays, list, field =>
            {
                field.Value = period?.Days.ToString();
                field.Visible = false;
            });
            AddField(accountOpeningDocument.Period?.PeriodMonths, list, field =>
            {
                field.Value = period?.Months.ToString();
                field.Visible = false;
            });
            AddField(accountOpeningDocument.Period?.PeriodYears, list, field =>
            {
                field.Value = period?.Years.ToString();
                field.Visible = false;
            });

            return list;
        }

        /// <summary>
        /// Returns null when the document has no account-opening claim part. Otherwise it builds
        /// the confirmation view and finishes with ConfirmButton disabled.
        /// </summary>
        protected override List<FieldViewModel> DocumentToList(Document document)
        {
            AccountOpeningClaimDocument accountOpeningDocument = document.AccountOpeningClaimDocument;
            if (accountOpeningDocument == null)
            {
                return null;
            }

            var list = new List<FieldViewModel>();
            AddFieldRequired(accountOpeningDocument.DepositSubType, list, field =>
            {
                field.Visible = false;
            });
            AddFieldRequired(accountOpeningDocument.DocumentNumber, list, field =>
            {
                field.Visible = false;
            });
            AddFieldRequired(accountOpeningDocument.DocumentDate, list, field =>
            {
                field.Visible = false;
            });
            AddFieldRequired(accountOpeningDocument.DepositName, list, field =>
            {
                field.Visible = false;
            });
            var fromResource = AddField(accountOpeningDocument.FromResource, list, (FieldResource field) =>
            {
                field.Title = LocalizeStrings.Get("Счет списания");
            });
            // Created before the money fields so that its SelectedCurrency can be handed to them.
            // It is added to the list only further down.
            FieldCurrency currency = FieldViewModel.Create<FieldCurrency>(accountOpeningDocument.ToResourceCurrency);
            var currencyModel = currency?.SelectedCurrency;
            AddField(accountOpeningDocument.BuyAmount, list, (FieldMoney field) =>
            {
                field.Title = LocalizeStrings.Get("Сумма зачисления");
                field.SetCurrency(currencyModel);
            });
            FieldViewModel withMin = AddFieldRequired(accountOpeningDocument.WithMinimumBalance, list);
            AddField(accountOpeningDocument.MinDepositBalance, list, (FieldMoney field) =>
            {
                field.Title = LocalizeStrings.Get("Неснижаемый остаток");
                // Shown only when a value exists and WithMinimumBalance equals
                // true.ToLowerString(). Calling Equals on the constant gives false for a null
                // withMin or null value.
                field.Visible = !string.IsNullOrEmpty(field.Value) && true.ToLowerString().Equals(withMin?.Value);
                field.SetCurrency(currencyModel);
            });
            AddField(currency, list, field =>
            {
                field.Title = LocalizeStrings.Get("Валюта");
            });
            // The server's own rate is preferred. The InnerParam.Rate fallback is used only when
            // the document has no rate field, and with neither there is no rate row at all.
            if (accountOpeningDocument.InterestRate != null)
            {
                AddField(accountOpeningDocument.InterestRate, list, (FieldNumber field) =>
                {
                    field.DisplayValue = $"{field.Value.ParseServer().ToDisplayString()} %";
                    field.Title = LocalizeStrings.Get("Процентная ставка");
                });
            }
            else if (!string.IsNullOrEmpty(InnerParam?.Rate))
            {
                FieldString rate = new FieldString()
                {
                    DisplayValue = $"{InnerParam.Rate} %",
                    Title = LocalizeStrings.Get("Процентная ставка"),
                    Visible = true
                };
                AddField(rate, list);
            }
            AddFieldRequired(accountOpeningDocument.NeedInitialFee, list);
            FieldCourse course = AddField(accountOpeningDocument.Course, list, (FieldCourse field) =>
            {
                field.SetToCurrency(currencyModel);
                // This is a plain assignment, so when both course fields exist, the StandartCourse
                // callback below replaces this listener.
                fromResource.ResourceChangedListener = field.SetFromResourceCurrency;
            });
            FieldCourse stCourse = AddField(accountOpeningDocument.StandartCourse, list, (FieldCourse field) =>
            {
                field.SetToCurrency(currencyModel);
                fromResource.ResourceChangedListener = field.SetFromResourceCurrency;
            });
            AddField(accountOpeningDocument.Gain, list);
            AddField(accountOpeningDocument.SellAmount, list, (FieldMoney field) =>
            {
                // Takes the currency of whichever resource is selected at build time, or null when
                // none is selected.
                field.SetCurrency(fromResource.SelectedItem?.Currency);
            });
            FieldString openDateField = AddFieldRequired(accountOpeningDocument.OpenDate, list, (FieldString field) =>
            {
                field.Visible = !string.IsNullOrEmpty(field.Value);
                field.Title = LocalizeStrings.Get("Дата открытия");
            });
            AddFieldRequired(accountOpeningDocument.ClosingDate, list, (FieldString field) =>
            {
                field.Visible = !string.IsNullOrEmpty(openDateField.Value);
                field.Title = LocalizeStrings.Get("Дата закрытия");
                // With no open date yet the field stays hidden and nothing is counted.
                if (string.IsNullOrEmpty(openDateField.Value))
                {
                    return;
                }
                // This parse runs before the perpetual check, so a given open date must be in
                // dd.MM.yyyy form even for a perpetual deposit.
                DateTimeOffset dateTimeOffset = DateTimeOffset.ParseExact(openDateField.Value, DateFormat, new CultureInfo("ru-RU"));
                // The deposit is shown as perpetual when InnerParam.Deposit is flagged Unlimited
                // or the closing date's SingleTypeValue is empty.
                if ((InnerParam.Deposit?.Unlimited ?? false) || string.IsNullOrEmpty(accountOpeningDocument.ClosingDate.SingleTypeValue.Value))
                {
                    field.DisplayValue = LocalizeStrings.Get("Бессрочный");
                    return;
                }
                if (!string.IsNullOrEmpty(field.Value))
                {
                    // For example, an open date and a closing date one year apart give a Period
                    // between them, and the display becomes the closing date followed by the
                    // period's description in parentheses.
                    DateTimeOffset dateTimeOffset3 = DateTimeOffset.ParseExact(field.Value, DateFormat, new CultureInfo("ru-RU"));
                    Period period = new Period(dateTimeOffset, dateTimeOffset3);
                    field.DisplayValue = $"{field.Value} ({period.ToStringPresent()})";
                }
            });
            // Added with no callback, so the server's setup of these fields is kept as is.
            AddField(accountOpeningDocument.ExactAmount, list);
            AddField(accountOpeningDocument.MinAdditionalFee, list);
            AddField(accountOpeningDocument.OperationCode, list, field =>
            {
                field.Visible = false;
            });


			// Hidden. Its only role is to feed the combined FieldAccountPercentTransfer below.
			FieldViewModel dkzViewModel = AddField(accountOpeningDocument.PercentTransferSource, list, field =>
            {
                field.Visible = false;
            });
            FieldResource pctResField = AddField(accountOpeningDocument.PercentTransferCardSource, list, (FieldResource field) =>
            {
                field.Visible = false;
            });

			AddField(new FieldAccountPercentTransfer(dkzViewModel, pctResField), list);
			FieldAcceptAggreement acceptField = new FieldAcceptAggreement(LocalizeStrings.Get("С условиями вклада согласен"), LocalizeStrings.Get("условиями"));
			// Every change of the checkbox goes to ConfirmButton.CheckAgreementChanged. The
			// checkbox starts unchecked, is visible only while the document is Registered, and is
			// registered through AddNeedHideField.
			AddField(acceptField, list, (FieldAcceptAggreement field) =>
			{
				field.CheckedChangedListener = ConfirmButton.CheckAgreementChanged;
				field.IsChecked = false;
				field.Visible = document.Status.Value == PaymentState.Registered;
				AddNeedHideField(acceptField);
			});
			// Set after the list is built, so the confirm button starts disabled whatever state it
			// had before.
			ConfirmButton.Editable = false;
			return list;
        }

        public override async Task<List<TermsResponse>> GetAggreements()
        {
            // Terms are fetched only once, and only after a result document exists. Later calls
            // return the cached list.
            if (Aggreements == null && (ResultResponse?.Document != null))
            {
				var result = new TermsResponse();
				// The list always has two entries. The first comes from DepositsTerms called with
				// false. The second comes from DepositsTerms called with true, unless the person's
				// tariff plan compares equal to TarifPlaneType.None, in which case the empty
				// TermsResponse created above fills that slot.
				Aggreements = new List<TermsResponse>() {
					await EribRequestManager.DepositsTerms(ResultResponse.Document.Id, false),
					TarifPlaneType.None.CompareToString(ProfileManager.Person.TarifPlan) ? result
                        : await EribRequestManager.DepositsTerms(ResultResponse.Document.Id, true)};
                result = null;
            }
            return Aggreements;
        }

        /// <summary>
        /// Returns false without touching the list when the check has no account-opening part.
        /// Otherwise it appends the debit resource, receiver, amount and auth code bill fields and
        /// returns true.
        /// </summary>
        public override bool BillToList(DocumentCheck documentCheck, List<FieldViewModel> list)
        {
            AccountOpeningClaimCheck accountOpeningCheck = documentCheck.AccountOpeningClaimCheck;
            if (accountOpeningCheck == null)
            {
                return false;
            }
            AddBillField(accountOpeningCheck.FromResource, list);
            AddBillField(accountOpeningCheck.Receiver, list);
            AddBillField(accountOpeningCheck.Amount, list);
            AddBillField(accountOpeningCheck.AuthCode, list);
            return true;
        }
    }
}
