/*
 * Builds the field lists for a claim that changes where a deposit account's interest is paid, in
 * three shapes: a new claim from server init data, an existing claim document, and a repeat of an
 * earlier operation. Each list hides the date, number-related and source fields it carries, then
 * wraps the interest source and card source in one FieldAccountPercentTransfer. InnerParam.Account
 * supplies the visible deposit name and account number. For a repeat, it is first replaced from
 * the operation's "From" text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common;
using System.Net.Http;
using Jaltario.Common.Models;
using Jaltario.DepositOpening;
using Jaltario.Payments.ViewModels;
using Jaltario.Common.Utils;
using Jaltario.Common.Api;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
    public class AccountChangeInterestDestinationStep : PayStep<AccountChangeInterestDestinationClaimParams>
    {
        /// <summary>
        /// InnerParam.Account is dereferenced without a null check, so it must be set before the
        /// claim is initialised with its ProductId.
        /// </summary>
        protected override async Task<PaymentResponse> InternalInit()
        {
            return await EribRequestManager.AccountChangeInterestDestinationClaimInit(InnerParam.Account.ProductId);
        }

        protected override List<FieldViewModel> InitialDataToList(InitialData initData)
        {
            var document = initData.AccountChangeInterestDestinationClaim;
            // Returns null, not an empty list, when the response carries no claim of this kind.
            if (document == null)
            {
                return null;
            }

            var xs = new List<FieldViewModel>();

            AddFieldRequired(document.DocumentDate, xs, field =>
            {
                field.Visible = false;
            });

            AddFieldRequired(document.AccountId, xs, field =>
            {
                field.Visible = false;
            });

            xs.Add(new FieldString
            {
                Visible = true,
                Title = LocalizeStrings.Get("Вклад"),
                Value = InnerParam.Account?.Name,
            });

            AddFieldRequired(document.DocumentNumber, xs, null);

            xs.Add(new FieldString()
            {
                Visible = true,
                Title = LocalizeStrings.Get("Номер счета"),
                Value = InnerParam.Account?.NumberNative,
            });

            // The raw source and card source fields stay hidden. Both field objects are handed to
            // FieldAccountPercentTransfer below, which is what the user sees.
            var source = AddField(document.PercentTransferSource, xs, field =>
            {
                field.Visible = false;
            });

            var cardSource = AddField<FieldResource>(document.PercentTransferCardSource, xs, field =>
            {
                field.Visible = false;
            });

            xs.Add(new FieldAccountPercentTransfer(source, cardSource));

            // A new claim ends with an agreement button. The document view ends with an agreement
            // checkbox instead.
            xs.Add(new FieldButton(FieldButtonType.AgreementButton));

            return xs;
        }

        protected override List<FieldViewModel> DocumentToList(Document document)
        {
            var claim = document.AccountChangeInterestDestinationClaimDocument;
            if (claim == null)
            {
                return null;
            }

            var xs = new List<FieldViewModel>();
            AddFieldRequired(claim.DocumentDate, xs, field =>
            {
                field.Visible = false;
            });

            xs.Add(new FieldString()
            {
                Visible = true,
                Title = LocalizeStrings.Get("Вклад"),
                Value = InnerParam.Account?.Name,
            });
            AddFieldRequired(claim.DocumentNumber, xs, null);

            xs.Add(new FieldString()
            {
                Visible = true,
                Title = LocalizeStrings.Get("Номер счета"),
                Value = InnerParam.Account?.NumberNative,
            });

            var source = AddField(claim.PercentTransferSource, xs, field =>
            {
                field.Visible = false;
            });

            // When the source value contains "card", the card field holds a native card number.
            // That number is replaced in place with the matching card's ProductId, or with null if
            // no card matches. This must happen before AddField reads PercentTransferCardSource a
            // few lines below.
            if (source != null && source.Value.Contains("card"))
            {
                var cardValue = claim.PercentTransferCardSource?.SingleTypeValue;
                if (cardValue != null)
                {
                    cardValue.Value = ProductsManager.FindCardByNativeNumber(cardValue.Value)?.ProductId;
                }
            }
            var cardSource = AddField<FieldResource>(claim.PercentTransferCardSource, xs, field =>
            {
                field.Visible = false;
            });

            xs.Add(new FieldAccountPercentTransfer(source, cardSource));

            // The agreement checkbox starts unchecked. It is visible only while the document
            // status is Form, and it is registered with AddNeedHideField.
            var acceptField = new FieldAcceptAggreement(LocalizeStrings.Get("С условиями вклада согласен"), LocalizeStrings.Get("условиями"));
            AddField(acceptField, xs, field =>
            {
                field.CheckedChangedListener = ConfirmButton.CheckAgreementChanged;
                field.IsChecked = false;
                field.Visible = document.Status.Value == PaymentState.Form;
                this.AddNeedHideField(acceptField);
            });

            // The confirm button starts non-editable. CheckAgreementChanged, attached to the
            // checkbox above, is the listener wired to its state.
            ConfirmButton.Editable = false;

            return xs;
        }

        public async override Task<List<TermsResponse>> GetAggreements()
        {
            // Terms are fetched at most once and cached in Aggreements. While no result document
            // exists, the current value is returned unchanged, which may be null.
            if (Aggreements == null && ResultResponse?.Document != null)
            {
                var response = await EribRequestManager.DepositsPercentChangeTerms(ResultResponse.Document.Id);

                Aggreements = new List<TermsResponse>() { response};

            }

            return Aggreements;
        }

        

        /// <summary>
        /// Unlike the other two builders, this returns an empty list rather than null when the
        /// claim document is missing.
        /// </summary>
        protected override List<FieldViewModel> RepeatDocumentToList(Document document)
        {
            var xs = new List<FieldViewModel>();

            var claimDocument = document.AccountChangeInterestDestinationClaimDocument;
            if (claimDocument == null)
            {
                return xs;
            }

            AddFieldRequired(claimDocument.DocumentDate, xs, (field) =>
            {
                field.Visible = false;
            });

            var repeatPaymentParams = Params.GetCustomParameters<RepeatPaymentParams>();

            // The last space-separated token of From is taken as the account number, and the
            // remaining text as the name. For example, "Savings Plus 40817810000000000001" gives
            // the number "40817810000000000001" and the name "Savings Plus". Replace removes every
            // occurrence of the number text, not only the last one.
            if (!string.IsNullOrEmpty(repeatPaymentParams?.Operation?.From))
            {
                //Если это ДепСчет у закрытого продукта, то назанием может быть не только счет, но и номер вклада
                var fromAccountNumber = repeatPaymentParams.Operation.From.Split(' ').LastOrDefault();
                var name = repeatPaymentParams.Operation.From.Replace(fromAccountNumber, "").Trim();

                // The number must match an account's NumberNative exactly. If none matches, a new
                // Account holding only the parsed number and name is used, so the fields below
                // still have values.
                var account = ProductsManager.GetAccounts().FirstOrDefault(item => item.NumberNative.Equals(fromAccountNumber));
                if (account == null)
                {
                    account = new Account();
                    account.NumberNative = fromAccountNumber;
                    account.Name = name;
                }
                InnerParam.Account = account;
            }

            // Here the deposit name is shown only when it is non-empty, whereas the other builders
            // always show it.
            xs.Add(new FieldString
            {
                Visible = !string.IsNullOrEmpty(InnerParam.Account?.Name),
                Title = LocalizeStrings.Get("Вклад"),
                Value = InnerParam.Account?.Name,
            });

            AddFieldRequired(claimDocument.DocumentNumber, xs, null);

            xs.Add(new FieldString()
            {
                Visible = true,
                Title = LocalizeStrings.Get("Номер счета"),
                Value = InnerParam.Account?.NumberNative,
            });

            var source = AddField(claimDocument.PercentTransferSource, xs, field =>
            {
                field.Visible = false;
            });

            // The card number is mapped to a ProductId the same way as in DocumentToList, and
            // again before the card field is added.
            if (source != null && source.Value.Contains("card"))
            {
                var cardValue = claimDocument.PercentTransferCardSource?.SingleTypeValue;
                if (cardValue != null)
                {
                    cardValue.Value = ProductsManager.FindCardByNativeNumber(cardValue.Value)?.ProductId;
                }
            }
            var cardSource = AddField<FieldResource>(claimDocument.PercentTransferCardSource, xs, field =>
            {
                field.Visible = false;
            });

            xs.Add(new FieldAccountPercentTransfer(source, cardSource));

            // A repeat list has no agreement checkbox or button.
            return xs;
        }       
    }
}
