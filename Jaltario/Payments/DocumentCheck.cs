/*
 * Describes, as classes mapped by XmlSerializer, the check data for a payment document.
 * DocumentCheck holds header values plus one slot for each kind of check, and the other classes
 * give the layout of several of those kinds. When XmlSerializer reads a check, each public field
 * is filled from the child element named in its attribute. Any slot whose element is absent stays
 * null, so callers tell the kind of check apart by testing which slot is set.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Helpers;
using Jaltario.Common.Models;

namespace Jaltario.Payments
{
    /// <summary>
    /// Root of a check. The first seven fields are header data, and each of the fifteen typed slots
    /// after them is filled only when its matching element appears. Nothing here stops more than
    /// one slot from being filled, so code that picks a single slot has to choose an order of
    /// testing.
    /// </summary>
    public class DocumentCheck : ModelBase
    {
        [XmlElement("form")]
        public PaymentFormType Form;

        /// <summary>
        /// The element text has to match a PaymentState member name (or an XmlEnum name on one),
        /// otherwise XmlSerializer throws InvalidOperationException while reading. If the element
        /// is missing, the field keeps its default.
        /// </summary>
        [XmlElement("status")]
        public PaymentState StatusEnum;

        /// <summary>
        /// Mapped as plain text rather than a Field, so only the element's text content is kept.
        /// </summary>
        [XmlElement("title")]
        public String Title;

        [XmlElement("operationDate")]
        public Field OperationDate;

        [XmlElement("operationTime")]
        public Field OperationTime;

        [XmlElement("documentNumber")]
        public Field DocumentNumber;

        [XmlElement("billingDocumentNumber")]
        public Field BillingDocumentNumber;

        /// <summary>
        /// The XML name and the field name differ in case ("SB" against "Sb"). Only the attribute
        /// string has to match the incoming XML, so renaming the field is harmless but editing the
        /// string stops this slot from being filled.
        /// </summary>
        [XmlElement("RurPayJurSBDocumentCheck")]
        public RurPayJurSbCheck RurPayJurSbCheck;

        [XmlElement("InternalPaymentDocumentCheck")]
        public InternalPaymentCheck InternalPaymentCheck;

        [XmlElement("JurPaymentDocumentCheck")]
        public JurPaymentCheck JurPaymentCheck;

        [XmlElement("RurPaymentDocumentCheck")]
        public RurPaymentCheck RurPaymentCheck;

        [XmlElement("AccountOpeningClaimDocumentCheck")]
        public AccountOpeningClaimCheck AccountOpeningClaimCheck;

        [XmlElement("AccountClosingPaymentDocumentCheck")]
        public AccountClosingPaymentCheck AccountClosingPaymentCheck;

        [XmlElement("LoanCardOfferDocumentCheck")]
        public LoanCardOfferCheck LoanCardOfferCheck;

        [XmlElement("LoanCardProductDocumentCheck")]
        public LoanCardProductCheck LoanCardProductCheck;

        [XmlElement("LoanProductDocumentCheck")]
        public LoanProductCheck LoanProductCheck;

        [XmlElement("LoanOfferDocumentCheck")]
        public LoanOfferCheck LoanOfferCheck;

        /// <summary>
        /// As with the slot above, the attribute keeps the upper-case "IMA" that the field name
        /// does not, and only the string matters for mapping.
        /// </summary>
        [XmlElement("IMAOpeningClaimDocumentCheck")]
        public ImaOpeningClaimCheck ImaOpeningClaimCheck;

        [XmlElement("IMAPaymentDocumentCheck")]
        public ImaPaymentCheck ImaPaymentCheck;

        [XmlElement("LoanPaymentDocumentCheck")]
        public LoanPaymentCheck LoanPaymentCheck;

        [XmlElement("AirlineReservationPaymentDocumentCheck")]
        public AirlineReservationPaymentCheck AirlineReservationPaymentCheck;

        [XmlElement("ExternalProviderPaymentDocumentCheck")]
        public ExternalProviderPaymentCheck ExternalProviderPaymentCheck;
    }

    /// <summary>
    /// Receiver requisites arrive here both as fixed named elements (name, BIC, INN, accounts, bank
    /// name) and as two open-ended field lists.
    /// </summary>
    public class RurPayJurSbCheck : ModelBase
    {
        [XmlElement("fromResource")]
        public Field FromResource;

        [XmlElement("amount")]
        public Field Amount;

        /// <summary>
        /// The element name is spelled "comission" in every class here. The string has to match the
        /// XML exactly, so it must not be changed on its own.
        /// </summary>
        [XmlElement("comission")]
        public Field Comission;

        [XmlElement("authCode")]
        public Field AuthCode;

        /// <summary>
        /// Maps a receiverFields wrapper that holds repeated field children, so two field children
        /// give an array of length 2. A missing wrapper leaves the array null, and an empty wrapper
        /// gives a zero-length array, so callers have to check for both.
        /// </summary>
        [XmlArray("receiverFields"), XmlArrayItem("field", typeof(Field))]
        public Field[] ReceiverFields;

        /// <summary>
        /// Same wrapper-and-item layout as ReceiverFields, under keyFields.
        /// </summary>
        [XmlArray("keyFields"), XmlArrayItem("field", typeof(Field))]
        public Field[] KeyFields;

        [XmlElement("period")]
        public Field Period;

        [XmlElement("receiverName")]
        public Field ReceiverName;

        [XmlElement("receiverBIC")]
        public Field ReceiverBic;

        [XmlElement("receiverINN")]
        public Field ReceiverInn;

        [XmlElement("receiverAccount")]
        public Field ReceiverAccount;

        [XmlElement("receiverCorAccount")]
        public Field ReceiverCorAccount;

        [XmlElement("receiverBankName")]
        public Field ReceiverBankName;
    }

    /// <summary>
    /// The same five elements open RurPaymentCheck, which extends this set with ground and receiver
    /// requisites.
    /// </summary>
    public class InternalPaymentCheck : ModelBase
    {
        [XmlElement("fromResource")]
        public Field FromResource;

        [XmlElement("receiver")]
        public Field Receiver;

        [XmlElement("amount")]
        public Field Amount;

        [XmlElement("comission")]
        public Field Comission;

        [XmlElement("authCode")]
        public Field AuthCode;
    }

    /// <summary>
    /// Adds payer name, ground and a block of tax elements to the usual payment fields. Unlike
    /// RurPayJurSbCheck it has no receiverBankName and no field lists.
    /// </summary>
    public class JurPaymentCheck : ModelBase
    {
        [XmlElement("fromResource")]
        public Field FromResource;

        [XmlElement("amount")]
        public Field Amount;

        [XmlElement("comission")]
        public Field Comission;

        [XmlElement("authCode")]
        public Field AuthCode;

        [XmlElement("personName")]
        public Field PersonName;

        [XmlElement("ground")]
        public Field Ground;

        [XmlElement("taxStatus")]
        public Field TaxStatus;

        [XmlElement("taxKBK")]
        public Field TaxKbk;

        [XmlElement("taxOKATO")]
        public Field TaxOkato;

        [XmlElement("taxGround")]
        public Field TaxGround;

        [XmlElement("taxPeriod")]
        public Field TaxPeriod;

        [XmlElement("taxDocumentDate")]
        public Field TaxDocumentDate;

        [XmlElement("taxDocumentNumber")]
        public Field TaxDocumentNumber;

        [XmlElement("taxType")]
        public Field TaxType;

        [XmlElement("receiverName")]
        public Field ReceiverName;

        [XmlElement("receiverBIC")]
        public Field ReceiverBic;

        [XmlElement("receiverINN")]
        public Field ReceiverInn;

        [XmlElement("receiverAccount")]
        public Field ReceiverAccount;

        [XmlElement("receiverCorAccount")]
        public Field ReceiverCorAccount;
    }

    /// <summary>
    /// When serialized, the fields are written in declaration order, so receiverName comes out
    /// after the account fields here, not first as in JurPaymentCheck.
    /// </summary>
    public class RurPaymentCheck : ModelBase
    {
        [XmlElement("fromResource")]
        public Field FromResource;

        [XmlElement("receiver")]
        public Field Receiver;

        [XmlElement("amount")]
        public Field Amount;

        [XmlElement("comission")]
        public Field Comission;

        [XmlElement("authCode")]
        public Field AuthCode;

        [XmlElement("ground")]
        public Field Ground;

        [XmlElement("receiverBIC")]
        public Field ReceiverBic;

        [XmlElement("receiverINN")]
        public Field ReceiverInn;

        [XmlElement("receiverAccount")]
        public Field ReceiverAccount;

        [XmlElement("receiverCorAccount")]
        public Field ReceiverCorAccount;

        [XmlElement("receiverName")]
        public Field ReceiverName;
    }

    /// <summary>
    /// Has no comission element. AccountClosingPaymentCheck below also drops authCode, leaving only
    /// source, receiver and amount.
    /// </summary>
    public class AccountOpeningClaimCheck : ModelBase
    {
        [XmlElement("fromResource")]
        public Field FromResource;

        [XmlElement("receiver")]
        public Field Receiver;

        [XmlElement("amount")]
        public Field Amount;

        [XmlElement("authCode")]
        public Field AuthCode;
    }

    public class AccountClosingPaymentCheck : ModelBase
    {
        [XmlElement("fromResource")]
        public Field FromResource;

        [XmlElement("receiver")]
        public Field Receiver;

        [XmlElement("amount")]
        public Field Amount;
    }

    /// <summary>
    /// Shares its first eight elements with LoanCardProductCheck. The offer ends with office and
    /// issueTime, while the product form has phone numbers and freeTime instead.
    /// </summary>
    public class LoanCardOfferCheck : ModelBase
    {
        [XmlElement("cardName")]
        public Field CardName;

        [XmlElement("amount")]
        public Field Amount;

        [XmlElement("interestRate")]
        public Field InterestRate;

        [XmlElement("firstYearService")]
        public Field FirstYearService;

        [XmlElement("nextYearService")]
        public Field NextYearService;

        [XmlElement("surName")]
        public Field SurName;

        [XmlElement("firstName")]
        public Field FirstName;

        [XmlElement("patrName")]
        public Field PatrName;

        [XmlElement("office")]
        public Field Office;

        [XmlElement("issueTime")]
        public Field IssueTime;
    }

    /// <summary>
    /// Has no office or issueTime, unlike LoanCardOfferCheck, so code that reads either class has
    /// to handle both layouts.
    /// </summary>
    public class LoanCardProductCheck : ModelBase
    {
        [XmlElement("cardName")]
        public Field CardName;

        [XmlElement("amount")]
        public Field Amount;

        [XmlElement("interestRate")]
        public Field InterestRate;

        [XmlElement("firstYearService")]
        public Field FirstYearService;

        [XmlElement("nextYearService")]
        public Field NextYearService;

        [XmlElement("surName")]
        public Field SurName;

        [XmlElement("firstName")]
        public Field FirstName;

        [XmlElement("patrName")]
        public Field PatrName;

        [XmlElement("homePhone")]
        public Field HomePhone;

        [XmlElement("workPhone")]
        public Field WorkPhone;

        [XmlElement("mobilePhone")]
        public Field MobilePhone;

        [XmlElement("freeTime")]
        public Field FreeTime;
    }

    /// <summary>
    /// Identical to ImaPaymentCheck apart from authCode, which only this class maps.
    /// </summary>
    public class ImaOpeningClaimCheck : ModelBase
    {
        [XmlElement("fromResource")]
        public Field FromResource;

        [XmlElement("receiver")]
        public Field Receiver;

        [XmlElement("amount")]
        public Field Amount;

        [XmlElement("buyIMA")]
        public Field BuyIma;

        [XmlElement("authCode")]
        public Field AuthCode;
    }

    public class ImaPaymentCheck : ModelBase
    {
        [XmlElement("fromResource")]
        public Field FromResource;

        [XmlElement("receiver")]
        public Field Receiver;

        [XmlElement("amount")]
        public Field Amount;

        [XmlElement("buyIMA")]
        public Field BuyIma;
    }

    /// <summary>
    /// Splits a loan payment into component amounts before the total in amount. Nothing here checks
    /// that the parts add up to the total.
    /// </summary>
    public class LoanPaymentCheck : ModelBase
    {
        /// <summary>
        /// Uses fromAccountSelect instead of the fromResource element that the other payment checks
        /// use, so code that reads the source account from those classes will not find it here.
        /// </summary>
        [XmlElement("fromAccountSelect")]
        public Field FromAccountSelect;

        [XmlElement("agreementNumber")]
        public Field AgreementNumber;

        [XmlElement("loanAccountNumber")]
        public Field LoanAccountNumber;

        [XmlElement("office")]
        public Field Office;

        [XmlElement("otherCostsAmount")]
        public Field OtherCostsAmount;

        [XmlElement("penaltyDelayDebtAmount")]
        public Field PenaltyDelayDebtAmount;

        [XmlElement("penaltyDelayPercentAmount")]
        public Field PenaltyDelayPercentAmount;

        [XmlElement("penaltyUntimelyInsurance")]
        public Field PenaltyUntimelyInsurance;

        [XmlElement("delayedPercentsAmount")]
        public Field DelayedPercentsAmount;

        [XmlElement("interestsAmount")]
        public Field InterestsAmount;

        [XmlElement("delayedDebtAmount")]
        public Field DelayedDebtAmount;

        [XmlElement("principalAmount")]
        public Field PrincipalAmount;

        [XmlElement("amount")]
        public Field Amount;
    }
}
