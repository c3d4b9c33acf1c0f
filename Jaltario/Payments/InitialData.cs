#pragma warning disable 1591

namespace Jaltario.Payments
{
    using System.Xml.Serialization;

    /// <summary>
    /// Nothing here stops several document members from being set at once. The serializer reads
    /// whichever elements are present and writes each non-null member as its own element, so
    /// callers decide which one is meaningful.
    /// </summary>
    public class InitialData {
        
        /// <summary>
        /// The form element is stored as a PaymentFormHolder, apart from the document-specific
        /// members below.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("form")]
        public Payments.PaymentFormHolder Form;
        
        /// <summary>
        /// Both element names deserialize into the same RurPaymentInitialData type, so the data
        /// alone cannot tell them apart. RurPaymentChoiceType carries the difference. For example,
        /// reading &lt;NewRurPayment&gt; fills RurPayment and sets RurPaymentChoiceType to the
        /// value for that name. Writing uses RurPaymentChoiceType to choose the element name, and
        /// if it was left untouched the enum's zero value decides.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("NewRurPayment")]
        [System.Xml.Serialization.XmlElementAttribute("RurPayment")]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("RurPaymentChoiceType")]
        public RurPaymentInitialData RurPayment;
        
        [System.Xml.Serialization.XmlElementAttribute("InternalPayment")]
        public InternalPaymentInitialData InternalPayment;
        
        [System.Xml.Serialization.XmlElementAttribute("LoanPayment")]
        public LoanPaymentInitialData LoanPayment;
        
        [System.Xml.Serialization.XmlElementAttribute("LoanCardOffer")]
        public LoanCardOfferInitialData LoanCardOffer;
        
        [System.Xml.Serialization.XmlElementAttribute("JurPayment")]
        public JurPaymentInitialData JurPayment;
        
        [System.Xml.Serialization.XmlElementAttribute("BlockingCardClaim")]
        public BlockingCardClaimInitialData BlockingCardClaim;
        
        [System.Xml.Serialization.XmlElementAttribute("AccountOpeningClaim")]
        public AccountOpeningClaimInitialData AccountOpeningClaim;

        /// <summary>
        /// Unlike its neighbours, this member's type carries no InitialData suffix. It is still
        /// bound by its element name like the rest.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("AccountChangeInterestDestinationClaim")]
        public AccountChangeInterestDestinationClaim AccountChangeInterestDestinationClaim;
        
        [System.Xml.Serialization.XmlElementAttribute("AccountClosingPayment")]
        public AccountClosingPaymentInitialData AccountClosingPayment;
        
        [System.Xml.Serialization.XmlElementAttribute("RurPayJurSB")]
        public RurPayJurSbInitialData RurPayJurSB;
        
        [System.Xml.Serialization.XmlElementAttribute("IMAPayment")]
        public IMAPaymentInitialData IMAPayment;
        
        [System.Xml.Serialization.XmlElementAttribute("IMAOpeningClaim")]
        public IMAOpeningClaimInitialData IMAOpeningClaim;
        
        [System.Xml.Serialization.XmlElementAttribute("EditAutoPaymentPayment")]
        public EditAutoPaymentPaymentInitialData EditAutoPaymentPayment;
        
        [System.Xml.Serialization.XmlElementAttribute("RefuseAutoPaymentPayment")]
        public RefuseAutoPaymentPaymentInitialData RefuseAutoPaymentPayment;
        
        [System.Xml.Serialization.XmlElementAttribute("EditAutoSubscriptionPayment")]
        public EditAutoSubscriptionPaymentInitialData EditAutoSubscriptionPayment;
        
        /// <summary>
        /// Close, delay and recovery of an auto subscription share one field set.
        /// EditStateAutoSubscriptionChoiceType is the only record of which of the three actions the
        /// XML named.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("CloseAutoSubscriptionPayment")]
        [System.Xml.Serialization.XmlElementAttribute("DelayAutoSubscriptionPayment")]
        [System.Xml.Serialization.XmlElementAttribute("RecoveryAutoSubscriptionPayment")]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("EditStateAutoSubscriptionChoiceType")]
        public CloseAutoSubscriptionPaymentInitialData EditStateAutoSubscriptionPayment;
        
        /// <summary>
        /// Creation has its own member, while the other four P2P auto-transfer actions share
        /// EditP2PAutoTransferClaim. A document can therefore carry a create element and one
        /// edit-style element side by side.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("CreateP2PAutoTransferClaim")]
        public P2PAutoTransferClaimFields CreateP2PAutoTransferClaim;
        
        /// <summary>
        /// All four names map to P2PAutoTransferClaimFields explicitly, so the type gives no hint
        /// of the action. P2PAutoTransferClaimType must be read to know whether the claim is a
        /// delay, recovery, close or edit.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("DelayP2PAutoTransferClaim", typeof(P2PAutoTransferClaimFields))]
        [System.Xml.Serialization.XmlElementAttribute("RecoveryP2PAutoTransferClaim", typeof(P2PAutoTransferClaimFields))]
        [System.Xml.Serialization.XmlElementAttribute("CloseP2PAutoTransferClaim", typeof(P2PAutoTransferClaimFields))]
        [System.Xml.Serialization.XmlElementAttribute("EditP2PAutoTransferClaim", typeof(P2PAutoTransferClaimFields))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("P2PAutoTransferClaimType")]
        public P2PAutoTransferClaimFields EditP2PAutoTransferClaim;
        
        /// <summary>
        /// Choice identifier for EditStateAutoSubscriptionPayment. XmlIgnore keeps it from becoming
        /// an element of its own, and the serializer sets it when reading and consults it when
        /// writing.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public EditStateAutoSubscriptionChoiceType EditStateAutoSubscriptionChoiceType;
        
        /// <summary>
        /// Choice identifier for RurPayment, telling NewRurPayment from RurPayment.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public RurPaymentChoiceType RurPaymentChoiceType;

        /// <summary>
        /// Choice identifier for EditP2PAutoTransferClaim, naming which of its four element names
        /// applies.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public P2PAutoTransferClaimType P2PAutoTransferClaimType;
    }

    /// <summary>
    /// Fields of a ruble payment, reached through InitialData.RurPayment under either of its
    /// element names. It holds both a card branch and an account branch, so a receiver reached by
    /// card or by account fits the same class.
    /// </summary>
    public class RurPaymentInitialData {
        
        [System.Xml.Serialization.XmlElementAttribute("documentNumber")]
        public Field DocumentNumber;
        
        [System.Xml.Serialization.XmlElementAttribute("documentDate")]
        public Field DocumentDate;
        
        [System.Xml.Serialization.XmlElementAttribute("receiverSubType")]
        public Field ReceiverSubType;
        
        /// <summary>
        /// Card or phone receiver details, used when the transfer goes to a card or a phone number.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("cardFields")]
        public CardFields CardFields;
        
        /// <summary>
        /// Account receiver details, including bank info and the receiver's name parts.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("accountFields")]
        public AccountFields AccountFields;
        
        [System.Xml.Serialization.XmlElementAttribute("buyAmount")]
        public Field BuyAmount;
        
        [System.Xml.Serialization.XmlElementAttribute("isCardTransfer")]
        public Field IsCardTransfer;
        
        [System.Xml.Serialization.XmlElementAttribute("isErrorCurrency")]
        public Field IsErrorCurrency;
        
        [System.Xml.Serialization.XmlElementAttribute("buyAmountCurrency")]
        public Field BuyAmountCurrency;
        
        [System.Xml.Serialization.XmlElementAttribute("sellAmount")]
        public Field SellAmount;
        
        [System.Xml.Serialization.XmlElementAttribute("exactAmount")]
        public Field ExactAmount;
        
        [System.Xml.Serialization.XmlElementAttribute("operationCode")]
        public Field OperationCode;
        
        /// <summary>
        /// Read as a Field like the other members. The class does nothing with its content.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("publicKey")]
        public Field PublicKey;
    }

    /// <summary>
    /// Groups the ways of addressing a card-side receiver. OurCard is reused for both external card
    /// networks, so the same number, message and PAN fields apply to each of them.
    /// </summary>
    public class CardFields
    {
        [System.Xml.Serialization.XmlElementAttribute("fromResource")]
        public Field FromResource;
        
        [System.Xml.Serialization.XmlElementAttribute("ourCard")]
        public OurCard OurCard;
        
        [System.Xml.Serialization.XmlElementAttribute("ourPhone")]
        public OurPhone OurPhone;
        
        [System.Xml.Serialization.XmlElementAttribute("masterCardExternalCard")]
        public OurCard MasterCardExternalCard;
        
        [System.Xml.Serialization.XmlElementAttribute("visaExternalCard")]
        public OurCard VisaCardExternalCard;
        
        [System.Xml.Serialization.XmlElementAttribute("isFundPayment")]
        public Field IsFundPayment;
        
        [System.Xml.Serialization.XmlElementAttribute("fundResponseId")]
        public Field FundResponseId;
    }

    /// <summary>
    /// A card receiver exposed through IOurItem, so callers can handle cards and phones alike
    /// through ExternalNumber, MessageToReceiver, MaskedPAN and EncriptedPAN.
    /// </summary>
    public class OurCard: IOurItem
    {
        [System.Xml.Serialization.XmlElementAttribute("externalCardNumber")]
        public Field ExternalCardNumber;
        
        /// <summary>
        /// Auto-property rather than field so it can meet the IOurItem member. The serializer still
        /// binds it to messageToReceiver.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("messageToReceiver")]
        public Field MessageToReceiver { get; set; }

        /// <summary>
        /// Returns ExternalCardNumber under the interface's common name. It has only a getter and
        /// stores nothing of its own, so it always mirrors that field.
        /// </summary>
        public Field ExternalNumber
        {
            get { return this.ExternalCardNumber; }
        }

        [System.Xml.Serialization.XmlElementAttribute("maskedPAN")]
        public Field MaskedPAN { get; set; }

        /// <summary>
        /// The property keeps the spelling EncriptedPAN while the XML element is encryptedPAN.
        /// Renaming the property would not change the XML, but changing the attribute would.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("encryptedPAN")]
        public Field EncriptedPAN { get; set; }
    }

    /// <summary>
    /// The phone counterpart of OurCard. ExternalNumber here resolves to the phone number.
    /// </summary>
    public class OurPhone : IOurItem
    {
        [System.Xml.Serialization.XmlElementAttribute("externalPhoneNumber")]
        public Field ExternalPhoneNumber;
        
        [System.Xml.Serialization.XmlElementAttribute("messageToReceiver")]
        public Field MessageToReceiver { get; set; }

        public Field ExternalNumber
        {
            get { return this.ExternalPhoneNumber; }
        }

        /// <summary>
        /// With no XmlElement attribute, this property and EncriptedPAN below fall back to elements
        /// named after the properties themselves, MaskedPAN and EncriptedPAN, unlike OurCard's
        /// lower-camel-case names.
        /// </summary>
        public Field MaskedPAN { get; set; }

        public Field EncriptedPAN { get; set; }
    }

    /// <summary>
    /// Account-side receiver data. The read-only properties at the end flatten the nested Receiver
    /// so callers need not know whether an external or our account was given.
    /// </summary>
    public class AccountFields
    {
        [System.Xml.Serialization.XmlElementAttribute("fromResource")]
        public Field FromResource;
       
        /// <summary>
        /// externalAccount and ourAccount both yield a ReceiverAccountType. AccountChoiceType keeps
        /// which one was read and picks the name on output.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("externalAccount", typeof(ReceiverAccountType))]
        [System.Xml.Serialization.XmlElementAttribute("ourAccount", typeof(ReceiverAccountType))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("AccountChoiceType")]
        public ReceiverAccountType Receiver;
        
        [System.Xml.Serialization.XmlElementAttribute("receiverINN")]
        public Field ReceiverInn;
        
        [System.Xml.Serialization.XmlElementAttribute("receiverAddress")]
        public Field ReceiverAddress;
        
        [System.Xml.Serialization.XmlElementAttribute("ground")]
        public Field Ground;
        
        /// <summary>
        /// Choice identifier for Receiver, excluded from the XML itself.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public AccountChoiceType AccountChoiceType;

        /// <summary>
        /// Each of these five getters dereferences Receiver directly. They need an externalAccount
        /// or ourAccount element to have been read, because Receiver is null otherwise and the
        /// access throws a NullReferenceException.
        /// </summary>
        public Field ReceiverAccount { get { return this.Receiver.ReceiverAccount; } }

        public Field ReceiverSurname { get { return this.Receiver.ReceiverSurname; } }

        public Field ReceiverFirstName { get { return this.Receiver.ReceiverFirstName; } }

        public Field ReceiverPatrName { get { return this.Receiver.ReceiverPatrName; } }

        public BankInfo ReceiverBankInfo { get { return this.Receiver.BankInfo; } }
    }

    /// <summary>
    /// One receiver account with the holder's name parts and bank info. It is the shape shared by
    /// both account choices in AccountFields.
    /// </summary>
    public class ReceiverAccountType
    {
        /// <summary>
        /// The account number arrives as either receiverAccountInternal or receiverAccountExternal.
        /// ReceiverAccountChoiceType records which one, so internal and external numbers can be
        /// told apart after reading.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("receiverAccountInternal")]
        [System.Xml.Serialization.XmlElementAttribute("receiverAccountExternal")]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ReceiverAccountChoiceType")]
        public Field ReceiverAccount;
        
        [System.Xml.Serialization.XmlElementAttribute("receiverSurname")]
        public Field ReceiverSurname;
        
        [System.Xml.Serialization.XmlElementAttribute("receiverFirstName")]
        public Field ReceiverFirstName;

        [System.Xml.Serialization.XmlElementAttribute("receiverPatrName")]
        public Field ReceiverPatrName;

        [System.Xml.Serialization.XmlElementAttribute("bankInfo")]
        public BankInfo BankInfo;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ReceiverAccountChoiceType ReceiverAccountChoiceType;
    }

    /// <summary>
    /// Holds the same fields as RurPaymentInitialData minus accountFields, operationCode and
    /// publicKey, so it carries card-side receivers only.
    /// </summary>
    public class NewRurPaymentInitialData
    {
        [System.Xml.Serialization.XmlElementAttribute("documentNumber")]
        public Field DocumentNumber;

        [System.Xml.Serialization.XmlElementAttribute("documentDate")]
        public Field DocumentDate;

        [System.Xml.Serialization.XmlElementAttribute("receiverSubType")]
        public Field ReceiverSubType;

        [System.Xml.Serialization.XmlElementAttribute("cardFields")]
        public CardFields CardFields;

        [System.Xml.Serialization.XmlElementAttribute("buyAmount")]
        public Field BuyAmount;

        [System.Xml.Serialization.XmlElementAttribute("isCardTransfer")]
        public Field IsCardTransfer;

        [System.Xml.Serialization.XmlElementAttribute("isErrorCurrency")]
        public Field IsErrorCurrency;

        [System.Xml.Serialization.XmlElementAttribute("buyAmountCurrency")]
        public Field BuyAmountCurrency;

        [System.Xml.Serialization.XmlElementAttribute("sellAmount")]
        public Field SellAmount;

        [System.Xml.Serialization.XmlElementAttribute("exactAmount")]
        public Field ExactAmount;
    }

    /// <summary>
    /// A transfer between two resources named by fromResource and toResource. It has buy, sell and
    /// exact amount fields like the ruble payment.
    /// </summary>
    public class InternalPaymentInitialData
    {
        [System.Xml.Serialization.XmlElementAttribute("fromResource")]
        public Field FromResource;
        
        [System.Xml.Serialization.XmlElementAttribute("toResource")]
        public Field ToResource;
        
        [System.Xml.Serialization.XmlElementAttribute("buyAmount")]
        public Field BuyAmount;
        
        [System.Xml.Serialization.XmlElementAttribute("sellAmount")]
        public Field SellAmount;
        
        [System.Xml.Serialization.XmlElementAttribute("exactAmount")]
        public Field ExactAmount;
        
        [System.Xml.Serialization.XmlElementAttribute("operationCode")]
        public Field OperationCode;
    }

    /// <summary>
    /// Lists the resources a loan can be paid from and the loans available, together with the
    /// amount.
    /// </summary>
    public class LoanPaymentInitialData
    {
        [System.Xml.Serialization.XmlElementAttribute("availableFromResources")]
        public Field AvailableFromResources;
        
        [System.Xml.Serialization.XmlElementAttribute("availableLoanResources")]
        public Field AvailableLoanResources;

        [System.Xml.Serialization.XmlElementAttribute("amount")]
        public Field Amount;
    }

    /// <summary>
    /// Payment to a legal entity, identified by account, INN and BIC.
    /// </summary>
    public class JurPaymentInitialData
    {
        /// <summary>
        /// Unlike the other members, this one is a plain string, so its element holds only text and
        /// none of the structure a Field carries.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("operationUID")]
        public string OperationUID;
        
        [System.Xml.Serialization.XmlElementAttribute("receiverAccount")]
        public Field ReceiverAccount;
        
        [System.Xml.Serialization.XmlElementAttribute("receiverINN")]
        public Field ReceiverINN;
        
        [System.Xml.Serialization.XmlElementAttribute("receiverBIC")]
        public Field ReceiverBIC;
        
        [System.Xml.Serialization.XmlElementAttribute("externalReceiver")]
        public Field ExternalReceiver;

        [System.Xml.Serialization.XmlElementAttribute("availableFromResources")]
        public Field AvailableFromResources;
    }

    /// <summary>
    /// Card blocking claim: the card, the reason and the full name.
    /// </summary>
    public class BlockingCardClaimInitialData
    {
        [System.Xml.Serialization.XmlElementAttribute("card")]
        public Field Card;

        [System.Xml.Serialization.XmlElementAttribute("reason")]
        public Field Reason;

        [System.Xml.Serialization.XmlElementAttribute("fullName")]
        public Field FullName;
    }

    /// <summary>
    /// Auto-payment edit. Its schedule and limits come as a nested EditAutoPaymentParameters.
    /// </summary>
    public class EditAutoPaymentPaymentInitialData
    {
        [System.Xml.Serialization.XmlElementAttribute("recipient")]
        public Field Recipient;

        [System.Xml.Serialization.XmlElementAttribute("receiverName")]
        public Field ReceiverName;

        [System.Xml.Serialization.XmlElementAttribute("fromResource")]
        public Field FromResource;

        [System.Xml.Serialization.XmlElementAttribute("requisiteName")]
        public Field RequisiteName;

        [System.Xml.Serialization.XmlElementAttribute("requisite")]
        public Field Requisite;

        [System.Xml.Serialization.XmlElementAttribute("amount")]
        public Field Amount;

        [System.Xml.Serialization.XmlElementAttribute("autoPaymentParameters")]
        public EditAutoPaymentParameters AutoPaymentParameters;
    }

    /// <summary>
    /// Shares the receiver, source, payment details and schedule of
    /// CloseAutoSubscriptionPaymentInitialData and adds a number element.
    /// </summary>
    public class EditAutoSubscriptionPaymentInitialData
    {
        [System.Xml.Serialization.XmlElementAttribute("number")]
        public Field Number;

        [System.Xml.Serialization.XmlElementAttribute("receiver")]
        public BankDetails Receiver;

        [System.Xml.Serialization.XmlElementAttribute("fromResource")]
        public Field FromResource;

        [System.Xml.Serialization.XmlElementAttribute("paymentDetails")]
        public PaymentDetails PaymentDetails;

        [System.Xml.Serialization.XmlElementAttribute("autoSubDetails")]
        public AutoSubParameters AutoSubDetails;
    }

    /// <summary>
    /// Auto-payment refusal. Limits, currencies, start date and name come as separate flat Field
    /// elements rather than one nested parameter block as in EditAutoPaymentPaymentInitialData.
    /// </summary>
    public class RefuseAutoPaymentPaymentInitialData
    {
        [System.Xml.Serialization.XmlElementAttribute("cardId")]
        public Field CardId;

        [System.Xml.Serialization.XmlElementAttribute("card")]
        public Field Card;

        [System.Xml.Serialization.XmlElementAttribute("receiverName")]
        public Field ReceiverName;

        [System.Xml.Serialization.XmlElementAttribute("requisite")]
        public Field Requisite;

        [System.Xml.Serialization.XmlElementAttribute("amount")]
        public Field Amount;

        [System.Xml.Serialization.XmlElementAttribute("executionEventType")]
        public Field ExecutionEventType;

        [System.Xml.Serialization.XmlElementAttribute("autoPaymentFloorLimit")]
        public Field AutoPaymentFloorLimit;

        [System.Xml.Serialization.XmlElementAttribute("autoPaymentFloorCurrency")]
        public Field AutoPaymentFloorCurrency;

        [System.Xml.Serialization.XmlElementAttribute("autoPaymentTotalAmountLimit")]
        public Field AutoPaymentTotalAmountLimit;

        [System.Xml.Serialization.XmlElementAttribute("autoPaymentTotalAmountCurrency")]
        public Field AutoPaymentTotalAmountCurrency;

        [System.Xml.Serialization.XmlElementAttribute("autoPaymentStartDate")]
        public Field AutoPaymentStartDate;

        [System.Xml.Serialization.XmlElementAttribute("autoPaymentName")]
        public Field AutoPaymentName;
    }

    /// <summary>
    /// Shared by the close, delay and recovery subscription elements. Unlike the edit form, it has
    /// no number element.
    /// </summary>
    public class CloseAutoSubscriptionPaymentInitialData
    {
        [System.Xml.Serialization.XmlElementAttribute("receiver")]
        public BankDetails Receiver;

        [System.Xml.Serialization.XmlElementAttribute("fromResource")]
        public Field FromResource;

        [System.Xml.Serialization.XmlElementAttribute("paymentDetails")]
        public PaymentDetails PaymentDetails;

        [System.Xml.Serialization.XmlElementAttribute("autoSubDetails")]
        public AutoSubParameters AutoSubDetails;
    }
}

#pragma warning restore 1591
