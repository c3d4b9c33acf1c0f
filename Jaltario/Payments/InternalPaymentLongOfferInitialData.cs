/*
 * Models for XmlSerializer the XML of an internal long-offer payment as a tree: the root holds
 * document number and date plus two branches, paymentDetails and longOfferDetails.
 * LongOfferDetails gathers schedule and amount data and nests account-side and card-side blocks,
 * each holding one sub-block per event kind with its own payDay and sumType. LongOfferDetails is
 * also used by RurPaymentLongOfferInitialData, so changing it or its nested types alters both
 * documents. Each nested object is created only when its element appears; otherwise the reference
 * stays null and readers must check before descending.
 */
using System.Xml.Serialization;

namespace Jaltario.Payments
{
    public class InternalPaymentLongOfferInitialData
    {
        [XmlElement("documentNumber")]
        public Field DocumentNumber;

        [XmlElement("documentDate")]
        public Field DocumentDate;

        [XmlElement("paymentDetails")]
        public InternalPaymentLofferPaymentDetails PaymentDetails;

        [XmlElement("longOfferDetails")]
        public LongOfferDetails LongOfferDetails;
    }

    public class InternalPaymentLofferPaymentDetails
    {
        /// <summary>
        /// The element name here is fromResourse, which differs from the field name; XmlSerializer
        /// matches it exactly, so XML carrying fromResource leaves this field null.
        /// </summary>
        [XmlElement("fromResourse")]
        public Field FromResource;

        [XmlElement("toResource")]
        public Field ToResource;

        [XmlElement("operationCode")]
        public Field OperationCode;

        [XmlElement("admissionDate")]
        public Field AdmissionDate;
    }

    public class LongOfferDetails
    {
        [XmlElement("startDate")]
        public Field StartDate;

        [XmlElement("endDate")]
        public Field EndDate;

        [XmlElement("eventType")]
        public Field EventType;

        [XmlElement("firstPaymentDate")]
        public Field FirstPaymentDate;

        [XmlElement("fromAccountFields")]
        public FromAccountFields FromAccountFields;

        /// <summary>
        /// Bound to fromcardFields with a lowercase c, while OurAndExternalAccount uses
        /// fromCardFields; to XmlSerializer these are two distinct element names.
        /// </summary>
        [XmlElement("fromcardFields")]
        public FromCardFields FromCardFields;

        [XmlElement("priority")]
        public Field Priority;

        [XmlElement("isSumModify")]
        public Field IsSumModify;

        [XmlElement("sellAmountFields")]
        public SellAmountFields SellAmountFields;

        [XmlElement("buyAmountFields")]
        public BuyAmountFields BuyAmountFields;

        [XmlElement("percentFields")]
        public PercentFields PercentFields;

        /// <summary>
        /// OurAccount and ExternalAccount share the OurAndExternalAccount type, each able to carry
        /// an account block, a card block, both or neither.
        /// </summary>
        [XmlElement("ourAccount")]
        public OurAndExternalAccount OurAccount;

        [XmlElement("externalAccount")]
        public OurAndExternalAccount ExternalAccount;

        [XmlElement("sumType")]
        public Field SumType;

        [XmlElement("payDayDescription")]
        public Field PayDayDescription;
    }

    public class OurAndExternalAccount
    {
        [XmlElement("fromAccountFields")]
        public FromAccountFields FromAccountFields;

        [XmlElement("fromCardFields")]
        public FromCardFields FromCardFields;
    }

    /// <summary>
    /// Periodic through ByPercent share one type and each is null unless its element is present;
    /// nothing in this class ties eventType to the sub-block that appears.
    /// </summary>
    public class FromAccountFields
    {
        [XmlElement("eventType")]
        public Field EventType;

        [XmlElement("periodic")]
        public LongofferFromAccountFieldsSubType Periodic;

        [XmlElement("byAnyReceipt")]
        public LongofferFromAccountFieldsSubType ByAnyReceipt;

        [XmlElement("onRemaind")]
        public LongofferFromAccountFieldsSubType OnRemaind;

        [XmlElement("onOverDraft")]
        public LongofferFromAccountFieldsSubType OnOverDraft;

        [XmlElement("byCapital")]
        public LongofferFromAccountFieldsSubType ByCapital;

        [XmlElement("byPercent")]
        public LongofferFromAccountFieldsSubType ByPercent;
    }

    public class LongofferFromAccountFieldsSubType
    {
        [XmlElement("payDay")]
        public Field PayDay;

        [XmlElement("sumType")]
        public Field SumType;
    }

    /// <summary>
    /// Same layout as FromAccountFields except the last two sub-blocks are bySalary and byPension
    /// instead of byCapital and byPercent, and it uses its own sub-type class with the same two
    /// members.
    /// </summary>
    public class FromCardFields
    {
        [XmlElement("eventType")]
        public Field EventType;

        [XmlElement("periodic")]
        public LongofferFromCardFieldsSubType Periodic;

        [XmlElement("byAnyReceipt")]
        public LongofferFromCardFieldsSubType ByAnyReceipt;

        [XmlElement("onRemaind")]
        public LongofferFromCardFieldsSubType OnRemaind;

        [XmlElement("onOverDraft")]
        public LongofferFromCardFieldsSubType OnOverDraft;

        [XmlElement("bySalary")]
        public LongofferFromCardFieldsSubType BySalary;

        [XmlElement("byPension")]
        public LongofferFromCardFieldsSubType ByPension;
    }

    public class LongofferFromCardFieldsSubType
    {
        [XmlElement("payDay")]
        public Field PayDay;

        [XmlElement("sumType")]
        public Field SumType;
    }

    public class SellAmountFields
    {
        [XmlElement("sellAmount")]
        public Field SellAmount;

        [XmlElement("exactAmount")]
        public Field ExactAmount;
    }

    public class BuyAmountFields
    {
        [XmlElement("buyAmount")]
        public Field BuyAmount;

        [XmlElement("exactAmount")]
        public Field ExactAmount;
    }

    public class PercentFields
    {
        [XmlElement("percent")]
        public Field Percent;
    }
}
