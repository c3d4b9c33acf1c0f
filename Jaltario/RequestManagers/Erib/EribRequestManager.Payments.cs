/*
 * Builds the ERIB payment and claim requests, posted to payment.do, confirm.do, template.do,
 * terms.do or a few single-use paths. Most form-based calls go through Payment<T>, which adds the
 * form and operation fields to the extra pairs and merges in the caller's fields; the rest call
 * Send directly with Fields. Confirm, edit and check work on a document id and send no form.
 * Repeats send copying with the operation id, template calls send template or go to template.do,
 * and custom services are sent with the stand's fixed provider ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.DepositOpening;
using Jaltario.Payments;
using Jaltario.ServicePayment;

namespace Jaltario.RequestManagers.Erib
{
    public partial interface IEribRequestManager
    {
        Task<PaymentResponse> PaymentInit(PaymentFormType form);

        Task<PaymentResponse> PaymentSave(Dictionary<string, string> fields, PaymentFormType form);

        Task<PaymentResponse> PaymentConfirm(string documentId, string transactionToken);

        Task<PaymentResponse> PaymentEdit(string documentId, string transactionToken);

        Task<PaymentCheckResponse> PaymentCheck(string documentId);

        Task<PaymentResponse> RurPaymentInit(PaymentFormType form, bool isFromAddressBook, bool isPublicKeyRequired);

        Task<PaymentResponse> PaymentRepeatInit(string operationId);

        Task<PaymentResponse> PaymentRepeatView(string operationId);

        Task<PaymentResponse> PaymentRepeatSave(Dictionary<string, string> fields, string operationId);

        Task<PaymentResponse> PaymentMakeLongOffer(Dictionary<string, string> fields);

        Task<PaymentResponse> PaymentMakeLongOfferFromDocument(string documentId);

        Task<PaymentResponse> PaymentP2PMakeLongOfferFromDocument(string documentId);

        Task<PaymentResponse> AutoPaymentPaymentInit(PaymentFormType form, string id);

        Task<PaymentResponse> AutoPaymentServicesPaymentsInit(string billingId, string serviceId, string providerId);

        Task<PaymentResponse> ServicesPaymentsInit(string billingId, string serviceId, string providerId, bool isFromBanner = false);

        Task<PaymentResponse> ServicesPaymentsInit(string templateId);

        Task<PaymentResponse> ServicesPaymentsBarcodeInit(string barcode);

        Task<PaymentResponse> ServicesPaymentsNext(string billingId, string serviceId, string providerId, Dictionary<string, string> fields);

        Task<PaymentResponse> ServicesPaymentsNextMakeLongOffer(string billingId, string serviceId, string providerId, Dictionary<string, string> fields);

        Task<PaymentResponse> ServicesPaymentsNextBarCode(string barcode, Dictionary<string, string> fields);

        Task<PaymentResponse> ServicesPaymentsRepeatInit(string operationId, Dictionary<string, string> fields);

        Task<PaymentResponse> ServicesPaymentsRepeatNext(string operationId, Dictionary<string, string> fields);

        Task<PaymentResponse> ServicesPaymentsTemplateNext(string templateId, Dictionary<string, string> fields);

        Task<PaymentResponse> CustomServicePaymentInit(CustomServiceType customServiceType);

        Task<PaymentResponse> CustomServicePaymentNext(CustomServiceType customServiceType, Dictionary<string, string> fields);

        Task<PaymentResponse> JurPaymentInit();

        Task<PaymentResponse> JurPaymentInit(string templateId);

        Task<PaymentResponse> JurPaymentRepeatInit(string operationId);

        Task<JurPaymentSaveResponse> JurPaymentFirstSave(Dictionary<string, string> fields);

        Task<JurPaymentSaveResponse> JurPaymentRepeat(Dictionary<string, string> fields, string operationId);

        Task<JurPaymentSaveResponse> JurPaymentTemplate(Dictionary<string, string> fields, string templateId);

        Task<PaymentResponse> SmsPaymentInit(string templateId);

        Task<PaymentResponse> SmsPaymentSave(Dictionary<string, string> fields);

        Task<PaymentResponse> EribPaymentInit(string templateId);

        Task<PaymentResponse> EribPaymentSave(Dictionary<string, string> fields, string templateId);

        Task<PaymentResponse> EribTemplateView(string templateId);

        Task<EmptyResponse> EribTemplateCreate(string documentId, string templateName);

        Task<EribTemplateGetNameResponse> EribTemplateGetName(string documentId);

        Task<PaymentResponse> AccountOpeningClaimInit(int depositType, int depositId, int depositGroup, int segment, bool usePromoRate);

        Task<DepositsProductsTypeInfoResponse> DepositsProductsTypeInfo(string depositType, string depositId, string depositGroup, string openDate,
            string toResourceCurrency, string period, string amount, string segment, string usePromoRate);

        Task<TermsResponse> DepositsTerms(string documentId, bool isTariffTerms);

        Task<TermsResponse> DepositsPercentChangeTerms(string documentId);

        Task<PaymentResponse> AccountChangeInterestDestinationClaimInit(string accountId);

        Task<PaymentResponse> IMAOpeningClaimInit(string imaId);

        Task<TermsResponse> IMAOpeningClaimOpenLicense(string documentId, string imaId);

        Task<TermsResponse> iTunesGetLicense();

        Task<PaymentResponse> LoanCardOfferSelect(string loanId, string offerId);
    }

    /// <summary>
    /// Платежи и заявки: формы payment.do (init, save, next, confirm), шаблоны, повторы.
    /// </summary>
    public partial class EribRequestManager
    {
        /// <summary>
        /// Most form operations post here. The operation field, and for Payment calls the form
        /// field, select the action.
        /// </summary>
        private const string PaymentPath = "/private/payments/payment.do";
        private const string ConfirmPath = "/private/payments/confirm.do";
        private const string TemplatePath = "/private/payments/template.do";
        /// <summary>
        /// Serves every terms text; termType selects tariff, deposit, percentChange, imaLicense or
        /// itunes.
        /// </summary>
        private const string TermsPath = "/private/payments/terms.do";

        /// <summary>
        /// form and operation are set after Fields has built the pairs, so they replace any key of
        /// the same name from keysAndValues. form is an object, so both PaymentFormType values and
        /// literal names such as "IMAOpeningClaim" go through WireName. Example:
        /// AutoPaymentPaymentInit(form, "42") posts id=42, the wire name of form and
        /// operation=init, with no user fields.
        /// </summary>
        private Task<T> Payment<T>(object form, string operation, Dictionary<string, string> fields, params object[] keysAndValues)
        {
            var postData = Fields(keysAndValues);
            postData["form"] = WireName(form);
            postData["operation"] = operation;
            // The caller's fields are merged onto the built pairs; the null that every init call
            // passes is handed to Merge as is.
            return Send<T>(PaymentPath, Merge(postData, fields));
        }

        /// <summary>
        /// Shorthand for the common PaymentResponse result; the Jur save calls use the generic form
        /// to get JurPaymentSaveResponse.
        /// </summary>
        private Task<PaymentResponse> Payment(object form, string operation, Dictionary<string, string> fields, params object[] keysAndValues)
        {
            return Payment<PaymentResponse>(form, operation, fields, keysAndValues);
        }

        public Task<PaymentResponse> PaymentInit(PaymentFormType form)
        {
            return Payment(form, "init", null);
        }

        public Task<PaymentResponse> PaymentSave(Dictionary<string, string> fields, PaymentFormType form)
        {
            return Payment(form, "save", fields);
        }

        public Task<PaymentResponse> PaymentConfirm(string documentId, string transactionToken)
        {
            // Confirm and edit share confirm.do and the same transactionToken and differ only in
            // operation; no form field is sent.
            return Send<PaymentResponse>(ConfirmPath, Fields("id", documentId, "operation", "confirm", "transactionToken", transactionToken));
        }

        public Task<PaymentResponse> PaymentEdit(string documentId, string transactionToken)
        {
            return Send<PaymentResponse>(ConfirmPath, Fields("id", documentId, "operation", "edit", "transactionToken", transactionToken));
        }

        public Task<PaymentCheckResponse> PaymentCheck(string documentId)
        {
            // check.do takes only the document id.
            return Send<PaymentCheckResponse>("/private/payments/check.do", Fields("id", documentId));
        }

        public Task<PaymentResponse> RurPaymentInit(PaymentFormType form, bool isFromAddressBook, bool isPublicKeyRequired)
        {
            // The two flags are added as extra pairs next to form and operation.
            return Payment(form, "init", null, "isFromAddressBook", isFromAddressBook, "isPublicKeyRequired", isPublicKeyRequired);
        }

        public Task<PaymentResponse> PaymentRepeatInit(string operationId)
        {
            // A plain payment repeat sends copying with the old operation id and no form field,
            // unlike ServicesPaymentsRepeatInit, which also sends RurPayJurSB.
            return Send<PaymentResponse>(PaymentPath, Fields("operation", "init", "copying", true, "id", operationId));
        }

        public Task<PaymentResponse> PaymentRepeatView(string operationId)
        {
            // Reads the operation through view.do with only its id.
            return Send<PaymentResponse>("/private/payments/view.do", Fields("id", operationId));
        }

        public Task<PaymentResponse> PaymentRepeatSave(Dictionary<string, string> fields, string operationId)
        {
            // The same copying and id pair as PaymentRepeatInit, with the edited fields merged in.
            return Send<PaymentResponse>(PaymentPath, Merge(Fields("operation", "save", "copying", true, "id", operationId), fields));
        }

        /// <summary>
        /// Three ways to start a long offer on payment.do: from filled-in fields, from a document
        /// id, or from a document with longOfferType set to p2p.
        /// </summary>
        public Task<PaymentResponse> PaymentMakeLongOffer(Dictionary<string, string> fields)
        {
            return Send<PaymentResponse>(PaymentPath, Merge(Fields("operation", "makeLongOffer"), fields));
        }

        public Task<PaymentResponse> PaymentMakeLongOfferFromDocument(string documentId)
        {
            return Send<PaymentResponse>(PaymentPath, Fields("operation", "makeLongOffer", "id", documentId));
        }

        public Task<PaymentResponse> PaymentP2PMakeLongOfferFromDocument(string documentId)
        {
            return Send<PaymentResponse>(PaymentPath, Fields("operation", "makeLongOffer", "id", documentId, "longOfferType", "p2p"));
        }

        public Task<PaymentResponse> AutoPaymentPaymentInit(PaymentFormType form, string id)
        {
            return Payment(form, "init", null, "id", id);
        }

        public Task<PaymentResponse> AutoPaymentServicesPaymentsInit(string billingId, string serviceId, string providerId)
        {
            // Same billing, service and recipient keys as ServicesPaymentsInit, but on the
            // CreateAutoPaymentPayment form; providerId goes out as recipient.
            return Payment(PaymentFormType.CreateAutoPaymentPayment, "init", null, "billing", billingId, "service", serviceId, "recipient", providerId);
        }

        public Task<PaymentResponse> ServicesPaymentsInit(string billingId, string serviceId, string providerId, bool isFromBanner = false)
        {
            // ServicesPaymentsInit("1", "2", "3") posts billing=1, service=2, recipient=3 and the
            // fromBanner flag, plus the wire name of RurPayJurSB and operation=init.
            return Payment(PaymentFormType.RurPayJurSB, "init", null, "billing", billingId, "service", serviceId, "recipient", providerId, "fromBanner", isFromBanner);
        }

        /// <summary>
        /// A template id, or in the next overload a barcode, replaces the billing, service and
        /// recipient triple on the same form.
        /// </summary>
        public Task<PaymentResponse> ServicesPaymentsInit(string templateId)
        {
            return Payment(PaymentFormType.RurPayJurSB, "init", null, "template", templateId);
        }

        public Task<PaymentResponse> ServicesPaymentsBarcodeInit(string barcode)
        {
            return Payment(PaymentFormType.RurPayJurSB, "init", null, "barCode", barcode);
        }

        public Task<PaymentResponse> ServicesPaymentsNext(string billingId, string serviceId, string providerId, Dictionary<string, string> fields)
        {
            // next submits the current step's fields, and the triple is sent again each time.
            return Payment(PaymentFormType.RurPayJurSB, "next", fields, "billing", billingId, "service", serviceId, "recipient", providerId);
        }

        public Task<PaymentResponse> ServicesPaymentsNextMakeLongOffer(string billingId, string serviceId, string providerId, Dictionary<string, string> fields)
        {
            // Same as ServicesPaymentsNext, plus makeLongOffer set to true.
            return Payment(PaymentFormType.RurPayJurSB, "next", fields, "billing", billingId, "service", serviceId, "recipient", providerId, "makeLongOffer", true);
        }

        public Task<PaymentResponse> ServicesPaymentsNextBarCode(string barcode, Dictionary<string, string> fields)
        {
            return Payment(PaymentFormType.RurPayJurSB, "next", fields, "barCode", barcode);
        }

        public Task<PaymentResponse> ServicesPaymentsRepeatInit(string operationId, Dictionary<string, string> fields)
        {
            // A services repeat keeps the RurPayJurSB form and, unlike the other init calls,
            // merges caller fields already on init.
            return Payment(PaymentFormType.RurPayJurSB, "init", fields, "copying", true, "id", operationId);
        }

        public Task<PaymentResponse> ServicesPaymentsRepeatNext(string operationId, Dictionary<string, string> fields)
        {
            return Payment(PaymentFormType.RurPayJurSB, "next", fields, "copying", true, "id", operationId);
        }

        public Task<PaymentResponse> ServicesPaymentsTemplateNext(string templateId, Dictionary<string, string> fields)
        {
            return Payment(PaymentFormType.RurPayJurSB, "next", fields, "template", templateId);
        }

        /// <summary>
        /// Особые поставщики (iTunes, любой мобильный) открываются по их идентификаторам из стенда.
        /// </summary>
        private PaymentElementData CustomService(CustomServiceType customServiceType)
        {
            // Every value other than Itunes maps to AnyMobile.
            return customServiceType == CustomServiceType.Itunes
                ? _currentStand.PrimaryServicePaymentIds.Itunes
                : _currentStand.PrimaryServicePaymentIds.AnyMobile;
        }

        public Task<PaymentResponse> CustomServicePaymentInit(CustomServiceType customServiceType)
        {
            var service = CustomService(customServiceType);
            // Both custom calls reuse the services form with the triple from the stand's ids; the
            // banner flag stays false.
            return ServicesPaymentsInit(service.BillingId, service.ServiceId, service.ProviderId);
        }

        public Task<PaymentResponse> CustomServicePaymentNext(CustomServiceType customServiceType, Dictionary<string, string> fields)
        {
            var service = CustomService(customServiceType);
            return ServicesPaymentsNext(service.BillingId, service.ServiceId, service.ProviderId, fields);
        }

        /// <summary>
        /// Three starts for the JurPayment form: blank, from a template, or copying an operation.
        /// </summary>
        public Task<PaymentResponse> JurPaymentInit()
        {
            return Payment(PaymentFormType.JurPayment, "init", null);
        }

        public Task<PaymentResponse> JurPaymentInit(string templateId)
        {
            return Payment(PaymentFormType.JurPayment, "init", null, "template", templateId);
        }

        public Task<PaymentResponse> JurPaymentRepeatInit(string operationId)
        {
            return Payment(PaymentFormType.JurPayment, "init", null, "copying", true, "id", operationId);
        }

        public Task<JurPaymentSaveResponse> JurPaymentFirstSave(Dictionary<string, string> fields)
        {
            // The three Jur saves return JurPaymentSaveResponse and differ only in their extra
            // pairs: none, copying with id, or template.
            return Payment<JurPaymentSaveResponse>(PaymentFormType.JurPayment, "save", fields);
        }

        public Task<JurPaymentSaveResponse> JurPaymentRepeat(Dictionary<string, string> fields, string operationId)
        {
            return Payment<JurPaymentSaveResponse>(PaymentFormType.JurPayment, "save", fields, "copying", true, "id", operationId);
        }

        public Task<JurPaymentSaveResponse> JurPaymentTemplate(Dictionary<string, string> fields, string templateId)
        {
            return Payment<JurPaymentSaveResponse>(PaymentFormType.JurPayment, "save", fields, "template", templateId);
        }

        public Task<PaymentResponse> SmsPaymentInit(string templateId)
        {
            // SMS payments go to template.do with smsInit and smsSave instead of payment.do.
            return Send<PaymentResponse>(TemplatePath, Fields("operation", "smsInit", "id", templateId));
        }

        public Task<PaymentResponse> SmsPaymentSave(Dictionary<string, string> fields)
        {
            return Send<PaymentResponse>(TemplatePath, Merge(Fields("operation", "smsSave"), fields));
        }

        public Task<PaymentResponse> EribPaymentInit(string templateId)
        {
            // Sends the template id on payment.do with no form field, unlike
            // ServicesPaymentsInit(templateId).
            return Send<PaymentResponse>(PaymentPath, Fields("operation", "init", "template", templateId));
        }

        public Task<PaymentResponse> EribPaymentSave(Dictionary<string, string> fields, string templateId)
        {
            return Send<PaymentResponse>(PaymentPath, Merge(Fields("operation", "save", "template", templateId), fields));
        }

        public Task<PaymentResponse> EribTemplateView(string templateId)
        {
            return Send<PaymentResponse>(TemplatePath, Fields("operation", "view", "id", templateId));
        }

        public Task<EmptyResponse> EribTemplateCreate(string documentId, string templateName)
        {
            // create, view and getName all share template.do; create sends the document id
            // together with the chosen name.
            return Send<EmptyResponse>(TemplatePath, Fields("operation", "create", "id", documentId, "templateName", templateName));
        }

        public Task<EribTemplateGetNameResponse> EribTemplateGetName(string documentId)
        {
            return Send<EribTemplateGetNameResponse>(TemplatePath, Fields("operation", "getName", "id", documentId));
        }

        public Task<PaymentResponse> AccountOpeningClaimInit(int depositType, int depositId, int depositGroup, int segment, bool usePromoRate)
        {
            // The five deposit parameters are integers here, while DepositsProductsTypeInfo takes
            // the same names as strings.
            return Payment(PaymentFormType.AccountOpeningClaim, "init", null,
                "depositType", depositType, "depositId", depositId, "depositGroup", depositGroup, "segment", segment, "usePromoRate", usePromoRate);
        }

        public Task<DepositsProductsTypeInfoResponse> DepositsProductsTypeInfo(string depositType, string depositId, string depositGroup, string openDate,
            string toResourceCurrency, string period, string amount, string segment, string usePromoRate)
        {
            // All nine values are passed through unchanged to typeInfo.do, with no form or
            // operation field.
            return Send<DepositsProductsTypeInfoResponse>("/private/deposits/products/typeInfo.do",
                Fields("depositType", depositType, "depositId", depositId, "depositGroup", depositGroup, "openDate", openDate,
                    "toResourceCurrency", toResourceCurrency, "period", period, "amount", amount, "segment", segment, "usePromoRate", usePromoRate));
        }

        public Task<TermsResponse> DepositsTerms(string documentId, bool isTariffTerms)
        {
            // true asks for tariff terms, false for deposit terms.
            return Send<TermsResponse>(TermsPath, Fields("id", documentId, "termType", isTariffTerms ? "tariff" : "deposit"));
        }

        public Task<TermsResponse> DepositsPercentChangeTerms(string documentId)
        {
            return Send<TermsResponse>(TermsPath, Fields("id", documentId, "termType", "percentChange"));
        }

        public Task<PaymentResponse> AccountChangeInterestDestinationClaimInit(string accountId)
        {
            return Payment(PaymentFormType.AccountChangeInterestDestinationClaim, "init", null, "accountId", accountId);
        }

        public Task<PaymentResponse> IMAOpeningClaimInit(string imaId)
        {
            // IMA claims use a literal form name and send imaId under depositId.
            return Payment("IMAOpeningClaim", "init", null, "depositId", imaId);
        }

        public Task<TermsResponse> IMAOpeningClaimOpenLicense(string documentId, string imaId)
        {
            // imaLicense terms need both the claim document id and imaId.
            return Send<TermsResponse>(TermsPath, Fields("id", documentId, "termType", "imaLicense", "imaId", imaId));
        }

        public Task<TermsResponse> iTunesGetLicense()
        {
            // The only terms call that sends no document id.
            return Send<TermsResponse>(TermsPath, Fields("termType", "itunes"));
        }

        public Task<PaymentResponse> LoanCardOfferSelect(string loanId, string offerId)
        {
            // Uses the literal form name "LoanCardOffer" with the loan and offer ids as extra
            // pairs.
            return Payment("LoanCardOffer", "init", null, "loanId", loanId, "offerId", offerId);
        }
    }
}
