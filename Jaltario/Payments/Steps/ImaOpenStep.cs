/*
 * Builds and drives the screens of a payment step that opens an IMA claim. InternalInit requests
 * the claim's initial data by InnerParam.ImaOpenId. InitialDataToList turns that data into the
 * entry form: hidden office fields behind one office selector, a debit-resource field, and a
 * combined mass/amount field over hidden amount and course fields. DocumentToList rebuilds a saved
 * claim for review with a terms checkbox that gates the confirm button. GetAggreements fetches the
 * terms once a document exists and caches them, and BillToList fills the receipt.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common.Managers;
using Jaltario.Common.Utils;
using Jaltario.Core.Extensions;
using Jaltario.DepositOpening;
using Jaltario.Interfaces.ErribProxyServiceReference;
using Jaltario.Payments.ViewModels;
using Jaltario.Payments.ViewModels.CustomFields;

namespace Jaltario.Payments.Steps
{
    public class ImaOpenStep : PayStep<ImaOpeningParams>
    {
        protected override async Task<PaymentResponse> InternalInit()
        {
            return await EribRequestManager.IMAOpeningClaimInit(InnerParam.ImaOpenId);
        }

        protected override List<FieldViewModel> InitialDataToList(InitialData initData)
        {
            var initialData = initData.IMAOpeningClaim;

            // A missing claim block returns null rather than an empty list.
            if (initialData == null) return null;

            var result = new List<FieldViewModel>();

            // No office list also yields null. The list allocated above is dropped while still
            // empty, since nothing has been added to it yet.
            if (initialData.Offices == null) return null;

            // The selector is created first so the hidden office fields below can be attached to
            // it as they are built.
            var selectOfficeField = new FieldSelectOffice();

            var officeFieldName = AddFieldRequired(initialData.OfficeName, result, field =>
            {
                selectOfficeField.OfficeName = field;
                field.Visible = false;
            });
            var officeFieldAddress = AddFieldRequired(initialData.OfficeAddress, result, field =>
            {
                selectOfficeField.OfficeAddress = field;
                field.Visible = false;
            }
            );
            var officeFieldTb = AddFieldRequired(initialData.Tb, result, field =>
            {
                selectOfficeField.Tb = field;
                field.Visible = false;
            }
            );
            var officeFieldOsb = AddFieldRequired(initialData.Osb, result, field =>
            {
                selectOfficeField.Osb = field;
                field.Visible = false;
            }
            );
            var officeFieldVsp = AddFieldRequired(initialData.Vsp, result, field =>
            {
                selectOfficeField.Vsp = field;
                field.Visible = false;
            }
            );
            // The same field objects are assigned again from the returned values, so the selector
            // holds them even if a callback did not run.
            selectOfficeField.OfficeName = officeFieldName;
            selectOfficeField.OfficeAddress = officeFieldAddress;
            selectOfficeField.Tb = officeFieldTb;
            selectOfficeField.Osb = officeFieldOsb;
            selectOfficeField.Vsp = officeFieldVsp;

            var fieldResource = AddFieldRequired<FieldResource>(initialData.FromResource, result, field =>
            {
                field.Title = LocalizeStrings.Get("Счет списания");
                field.AddOffices(initialData.Offices);
                // Changing the debit resource notifies the office selector, which holds the hidden
                // name, address, Tb, Osb and Vsp fields.
                field.ResourceChangedListener = selectOfficeField.ResourceChanged;
                field.SetPreSelectedValue(BaseFieldsParams.PreSelectedFromResource);
            });
            var imaName = AddFieldRequired(initialData.IMAName, result);

            // The selector goes into the list after the resource and IMA name fields, which fixes
            // its place in the form order.
            result.Add(selectOfficeField);
            var exactAmountField = AddFieldRequired(initialData.ExactAmount, result, field => field.Visible = false);

            var buyAmount = AddFieldRequired<FieldMoney>(initialData.BuyAmount, result, field =>
            {
                field.Visible = false;
                field.SetPreSelectedValue(BaseFieldsParams.BuyAmount);
            });
            FieldMoney sellAmount = AddFieldRequired<FieldMoney>(initialData.SellAmount, result, field =>
            {
                field.Visible = false;
            });
            var courseField = AddFieldRequired(initialData.Course, result, field =>
            {
                field.Visible = false;
            });

            // The hidden exact-amount, buy, sell and course fields are combined into one visible
            // mass field. The course comes from the server's string value through ParseServer, and
            // the destination side is marked as the exact amount.
            var fieldImaMass = new FieldImaMass(exactAmountField, buyAmount, sellAmount, courseField.Value.ParseServer())
                                {
                                    Metall = InnerParam.Metall,
                                    PaymentDirection = ExactAmountType.DestinationFieldExact
                                };
            result.Add(fieldImaMass);

            // Document number, date and opening date are sent with the claim but kept hidden from
            // the user.
            AddFieldRequired(initialData.DocumentNumber, result, field =>
            {
                field.Visible = false;
            });

            AddFieldRequired(initialData.DocumentDate, result, field =>
            {
                field.Visible = false;
            });

            AddFieldRequired(initialData.OpeningDate, result, field =>
            {
                field.Visible = false;
            });

            // The IMA id, type and subtype are added with their default visibility.
            AddFieldRequired(initialData.IMAId, result);
            AddFieldRequired(initialData.IMAType, result);
            AddFieldRequired(initialData.IMASubType, result);

            var buyCurrency = AddFieldRequired<FieldCurrency>(initialData.BuyCurrency, result);
            var sellCurrency = AddFieldRequired<FieldCurrency>(initialData.SellCurrency, result);

            // These two use AddField, not AddFieldRequired, and are hidden.
            AddField(initialData.OperationCode, result, field =>
            {
                field.Visible = false;
            });
            AddField(initialData.DefaultLocaleImaName, result, field =>
            {
                field.Visible = false;
            });

            // The agreement button always closes the entry form.
            result.Add(new FieldButton(FieldButtonType.AgreementButton));
            return result;
        }

        protected override List<FieldViewModel> DocumentToList(Document document)
        {
            var ima = document.IMAOpeningClaimDocument;
            // Returns null when the document has no IMA opening claim.
            if (ima == null) return null;
            var result = new List<FieldViewModel>();

            AddFieldRequired<FieldResource>(ima.FromResource, result, field => field.Title = LocalizeStrings.Get("Счет списания"));
            AddFieldRequired(ima.BuyCurrency, result);
            // Currency units for the review: the buy amount and gain are in IMA, the course and
            // standard course are RUB against IMA, and the sell amount is RUB.
            AddFieldRequired<FieldMoney>(ima.BuyAmount, result, field => field.SetCurrency(CurrenciesDictionary.IMA));
            AddFieldRequired<FieldCourse>(ima.Course, result, field => field.SetCurrency(CurrenciesDictionary.RUB, CurrenciesDictionary.IMA));
            AddField<FieldCourse>(ima.StandartCourse, result, field => field.SetCurrency(CurrenciesDictionary.RUB, CurrenciesDictionary.IMA));
            AddField<FieldMoney>(ima.Gain, result, field => field.SetCurrency(CurrenciesDictionary.IMA));
            AddFieldRequired(ima.DocumentNumber, result, field => field.Visible = false);
            AddFieldRequired(ima.DocumentDate, result, field => field.Visible = false);
            AddField(ima.ToAccount, result);
            AddFieldRequired(ima.OpeningDate, result, field => field.Visible = false);
            AddFieldRequired<FieldMoney>(ima.SellAmount, result, field => field.SetCurrency(CurrenciesDictionary.RUB));
            AddFieldRequired(ima.OfficeName, result, field => field.Visible = false);
            AddFieldRequired(ima.OfficeAddress, result, field => field.Visible = false);

            FieldAcceptAggreement acceptField = new FieldAcceptAggreement(LocalizeStrings.Get("С условиями вклада согласен"), LocalizeStrings.Get("условиями"));
            AddField(acceptField, result, field =>
            {
                field.CheckedChangedListener = ConfirmButton.CheckAgreementChanged;
                field.IsChecked = false;
                // The terms checkbox shows on the claim awaiting confirmation, and it starts
                // unchecked.
                field.Visible = document.Status.Value == PaymentState.Registered;
                // The checkbox is registered through AddNeedHideField inside its own setup
                // callback.
                AddNeedHideField(acceptField);
            });
            // Confirm starts disabled. Enabling it is left to ConfirmButton.CheckAgreementChanged,
            // which the checkbox change is wired to.
            ConfirmButton.Editable = false;

            return result;
        }

        public override async Task<List<TermsResponse>> GetAggreements()
        {
            // The terms are fetched at most once and only after ResultResponse carries a document.
            // Before that, the current value, which may be null, is returned. For example, the
            // first call with a document stores a one-item list, and later calls reuse that list
            // without a request.
            if (Aggreements == null && ResultResponse?.Document != null)
            {
                // The request needs both the saved document id and the claim id from InnerParam.
                var terms = await
                    EribRequestManager.IMAOpeningClaimOpenLicense(ResultResponse.Document.Id, InnerParam.ImaOpenId);
                Aggreements = new List<TermsResponse>() { terms };
            }
            return Aggreements;
        }

        public override bool BillToList(DocumentCheck documentCheck, List<FieldViewModel> list)
        {
            var check = documentCheck.ImaOpeningClaimCheck;
            // False tells the caller this check holds no IMA opening section, so nothing was added
            // to the list.
            if (check == null) return false;

            AddBillField(check.FromResource, list);
            AddBillField(check.Receiver, list);
            // The amount is shown with a RUB unit text, and the bought IMA quantity with a
            // localized gram unit.
            AddBillField(check.Amount, list, field => field.PrepareNumValue(CurrenciesDictionary.RUB.ToString(1)));
            AddBillField(check.BuyIma, list, field => field.PrepareNumValue(LocalizeStrings.Get("гр.")));
            AddBillField(check.AuthCode, list);
            return true;
        }
    }
}
