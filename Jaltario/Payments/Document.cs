/*
 * Maps an XML payment document reply onto public fields for XmlSerializer. Shared header values
 * (form, status, id, check flag) sit beside one field per document kind. A missing element leaves
 * its field null, so callers find the kind by which field is filled. Where several element names
 * share one type, a choice-identifier attribute ties the field to an XmlIgnore'd enum field. The
 * serializer fills that enum on read to record the element name, and reads it on write to choose
 * the name, so the enum must be set before serializing.
 */
using System.Resources;
using System.Xml.Serialization;
using Jaltario.Core;

namespace Jaltario.Payments
{
    public class Document
    {
        [XmlElement("form")]
        public PaymentFormHolder Form;

        /// <summary>
        /// These header element names are lowercase, unlike the capitalized document-kind elements
        /// below, and XmlSerializer matches element names case-sensitively.
        /// </summary>
        [XmlElement("status")]
        public EnumHolder<PaymentState> Status;

        /// <summary>
        /// Stays null when the id element is absent.
        /// </summary>
        [XmlElement("id")]
        public string Id;

        /// <summary>
        /// Parsed as xs:boolean, so "true" or "1" gives true; a missing element leaves the default
        /// false.
        /// </summary>
        [XmlElement("checkAvailable")]
        public bool CheckAvailable;

        /// <summary>
        /// XmlIgnore keeps these three flags out of reading and writing, so after deserialization
        /// they are false and only hold values set in memory.
        /// </summary>
        [XmlIgnore]
        public bool TemplateNotAvailable;

        [XmlIgnore]
        public bool RepeateNotAvailable;
        
        [XmlIgnore]
        public bool AutopayableNotAvailable;

        /// <summary>
        /// A field with a single element name needs no choice identifier, because the name alone
        /// selects the type.
        /// </summary>
        [XmlElement(typeof(InternalPaymentDocument), ElementName = "InternalPaymentDocument")]
        public InternalPaymentDocument InternalPaymentDocument;

        /// <summary>
        /// RurPaymentDocument and NewRurPaymentDocument both deserialize into the same type. The
        /// name actually read is kept in RurPaymentDocumentChoiceType, and on write that field
        /// decides which of the two names is emitted.
        /// </summary>
        [XmlElement(typeof(RurPaymentDocument), ElementName = "RurPaymentDocument")]
        [XmlElement(typeof(RurPaymentDocument), ElementName = "NewRurPaymentDocument")]
        [XmlChoiceIdentifier(nameof(RurPaymentDocumentChoiceType))]
        public RurPaymentDocument RurPaymentDocument;

        [XmlElement(typeof(BlockingCardClaimDocument), ElementName = "BlockingCardClaimDocument")]
        public BlockingCardClaimDocument BlockingCardClaimDocument;

        [XmlElement(typeof(AccountOpeningClaimDocument), ElementName = "AccountOpeningClaimDocument")]
        public AccountOpeningClaimDocument AccountOpeningClaimDocument;

        [XmlElement(typeof(AccountClosingPaymentDocument), ElementName = "AccountClosingPaymentDocument")]
        public AccountClosingPaymentDocument AccountClosingPaymentDocument;

        [XmlElement(typeof(AccountChangeInterestDestinationClaimDocument), ElementName = "AccountChangeInterestDestinationClaimDocument")]
        public AccountChangeInterestDestinationClaimDocument AccountChangeInterestDestinationClaimDocument;

        [XmlElement(typeof(RurPayJurSbDocument), ElementName = "RurPayJurSBDocument")]
        public RurPayJurSbDocument RurPayJurSbDocument;

        [XmlElement(typeof(IMAPaymentDocument), ElementName = "IMAPaymentDocument")]
        public IMAPaymentDocument IMAPaymentDocument;

        [XmlElement(typeof(IMAOpeningClaimDocument), ElementName = "IMAOpeningClaimDocument")]
        public IMAOpeningClaimDocument IMAOpeningClaimDocument;

        [XmlElement(typeof(LoanPaymentDocument), ElementName = "LoanPaymentDocument")]
        public LoanPaymentDocument LoanPaymentDocument;

        [XmlElement(typeof(LoanCardOfferDocument), ElementName = "LoanCardOfferDocument")]
        public LoanCardOfferDocument LoanCardOfferDocument;

        [XmlElement(typeof(JurPaymentDocument), ElementName = "JurPaymentDocument")]
        public JurPaymentDocument JurPaymentDocument;

        [XmlElement(typeof(CreateAutoPaymentDocument), ElementName = "CreateAutoPaymentDocument")]
        public CreateAutoPaymentDocument CreateAutoPaymentDocument;

        [XmlElement(typeof(EditAutoPaymentDocument), ElementName = "EditAutoPaymentDocument")]
        public EditAutoPaymentDocument EditAutoPaymentDocument;

        [XmlElement(typeof(RefuseAutoPaymentDocument), ElementName = "RefuseAutoPaymentDocument")]
        public RefuseAutoPaymentDocument RefuseAutoPaymentDocument;

        [XmlElement(typeof(CreateAutoSubscriptionDocument), ElementName = "CreateAutoSubscriptionDocument")]
        public CreateAutoSubscriptionDocument CreateAutoSubscriptionDocument;

        [XmlElement(typeof(EditAutoSubscriptionDocument), ElementName = "EditAutoSubscriptionDocument")]
        public EditAutoSubscriptionDocument EditAutoSubscriptionDocument;

        /// <summary>
        /// Recovery, delay and close elements all produce CloseAutoSubscriptionDocument, and only
        /// EditStateAutoSubscriptionDocumentChoiceType tells them apart. The order of these
        /// attributes has no effect on matching.
        /// </summary>
        [XmlElement(typeof(CloseAutoSubscriptionDocument), ElementName = "RecoveryAutoSubscriptionDocument")]
        [XmlElement(typeof(CloseAutoSubscriptionDocument), ElementName = "DelayAutoSubscriptionDocument")]
        [XmlChoiceIdentifier(nameof(EditStateAutoSubscriptionDocumentChoiceType))]
        [XmlElement(typeof(CloseAutoSubscriptionDocument), ElementName = "CloseAutoSubscriptionDocument")]
        public CloseAutoSubscriptionDocument EditStateAutoSubscriptionDocument;

        /// <summary>
        /// The create claim has its own field and element name, so it needs no choice identifier
        /// even though it shares P2PAutoTransferClaimFields with the next field.
        /// </summary>
        [XmlElement(typeof(P2PAutoTransferClaimFields), ElementName = "CreateP2PAutoTransferClaimDocument")]
        public P2PAutoTransferClaimFields CreateP2PAutoTransferClaim;

        /// <summary>
        /// Edit, delay, recovery and close claims share one type, and P2PAutoTransferClaimType
        /// records which of the four elements was present.
        /// </summary>
        [XmlChoiceIdentifier(nameof(P2PAutoTransferClaimType))]
        [XmlElement(typeof(P2PAutoTransferClaimFields), ElementName = "EditP2PAutoTransferClaimDocument")]
        [XmlElement(typeof(P2PAutoTransferClaimFields), ElementName = "DelayP2PAutoTransferClaimDocument")]
        [XmlElement(typeof(P2PAutoTransferClaimFields), ElementName = "RecoveryP2PAutoTransferClaimDocument")]
        [XmlElement(typeof(P2PAutoTransferClaimFields), ElementName = "CloseP2PAutoTransferClaimDocument")]
        public P2PAutoTransferClaimFields EditP2PAutoTransferClaim;

        /// <summary>
        /// Each listed type must be assignable to SubDocument for XmlSerializer to accept the
        /// mapping. ExtDepositOperationDocument stands behind many element names, so the type alone
        /// cannot tell ExtDepositSalaryDocument from ExtDepositFeeDocument.
        /// ExternalPaymentsSubDocumentChoiceType makes that distinction on read and chooses the
        /// name on write.
        /// </summary>
        [XmlElement(typeof(ExtDepositOperationDocument), ElementName = "ExtDepositPensionDocument")]
        [XmlElement(typeof(ExtDepositOperationDocument), ElementName = "ExtDepositOtherCreditDocument")]
        [XmlElement(typeof(ExtDepositOperationDocument), ElementName = "ExtDepositOtherDebitDocument")]
        [XmlElement(typeof(ExtDepositOperationDocument), ElementName = "ExtDepositFeeDocument")]
        [XmlElement(typeof(TakingCashDocument), ElementName = "TakingCashDocument")]
        [XmlElement(typeof(ExtDepositOperationDocument), ElementName = "ExtDepositSalaryDocument")]
        [XmlElement(typeof(InternalPaymentBackDocument), ElementName = "InternalPaymentBackDocument")]
        [XmlElement(typeof(ExtDepositOperationDocument), ElementName = "ExtDepositProlongationDocument")]
        [XmlElement(typeof(ExtCardTransferInDocument), ElementName = "ExtCardTransferInDocument")]
        [XmlElement(typeof(ExtCardPaymentRefundDocument), ElementName = "ExtCardPaymentRefundDocument")]
        [XmlElement(typeof(ExtDepositOperationDocument), ElementName = "ExtDepositCashOutDocument")]
        [XmlElement(typeof(ExtDepositOperationDocument), ElementName = "ExtDepositTransferInDocument")]
        [XmlElement(typeof(ExtDepositOperationDocument), ElementName = "ExtDepositTransferOutDocument")]
        [XmlElement(typeof(ExtDepositOperationDocument), ElementName = "ExtDepositCapitalizationDocument")]
        [XmlElement(typeof(ExtDepositOperationDocument), ElementName = "ExtDepositInterestAccrualDocument")]
        [XmlElement(typeof(ExtCardTransferOutDocument), ElementName = "ExtCardTransferOutDocument")]
        [XmlElement(typeof(ExtCardOwnTransferDocument), ElementName = "ExtCardOwnTransferDocument")]
        [XmlElement(typeof(ExtCardOtherOutDocument), ElementName = "ExtCardOtherOutDocument")]
        [XmlElement(typeof(ExtCardOtherInDocument), ElementName = "ExtCardOtherInDocument")]
        [XmlElement(typeof(ExtCardLoanPaymentDocument), ElementName = "ExtCardLoanPaymentDocument")]
        [XmlElement(typeof(ExtCardCashOutDocument), ElementName = "ExtCardCashOutDocument")]
        [XmlElement(typeof(ExtCardCashInDocument), ElementName = "ExtCardCashInDocument")]
        [XmlElement(typeof(ExtCardPaymentDocument), ElementName = "ExtCardPaymentDocument")]
        [XmlElement(typeof(ExtDepositOperationDocument), ElementName = "ExtDepositCashInDocument")]
        [XmlElement(typeof(SalaryPayDocument), ElementName = "SalaryPayDocument")]
        [XmlElement(typeof(MoneyBoxPaymentIncomeDocument), ElementName = "MoneyBoxPaymentIncomeDocument")]
        [XmlElement(typeof(OtherPaymentDocument), ElementName = "OtherPaymentDocument")]
        [XmlElement(typeof(ExternalPaymentDocument), ElementName = "ExternalPaymentDocument")]
        [XmlChoiceIdentifier(nameof(ExternalPaymentsSubDocumentChoiceType))]
        [XmlElement(typeof(ArrestMeansDocument), ElementName = "ArrestMeansDocument")]
        [XmlElement(typeof(TakingMeansDocument), ElementName = "TakingMeansDocument")]
        [XmlElement(typeof(ExtDepositOperationDocument), ElementName = "ExtDepositOpenDocument")]
        [XmlElement(typeof(PercentIncreaseDocument), ElementName = "PercentIncreaseDocument")]
        [XmlElement(typeof(ExtDepositOperationDocument), ElementName = "ExtDepositCloseDocument")]
        public SubDocument ExternalSubDocument;

        /// <summary>
        /// These enums are XmlIgnore'd so they are not written as elements of their own.
        /// XmlSerializer expects their values to correspond to the element names of the field that
        /// references them.
        /// </summary>
        [XmlIgnore]
        public EditStateAutoSubscriptionDocumentChoiceType EditStateAutoSubscriptionDocumentChoiceType;

        [XmlIgnore]
        public RurPaymentDocumentChoiceType RurPaymentDocumentChoiceType;

        /// <summary>
        /// The field name differs from its enum type name, and the XmlChoiceIdentifier above refers
        /// to the field name.
        /// </summary>
        [XmlIgnore]
        public P2PAutoTransferClaimDocumentType P2PAutoTransferClaimType;

        /// <summary>
        /// After reading, this tells which of the many ExternalSubDocument element names was
        /// present, since several of them yield the same object type.
        /// </summary>
        [XmlIgnore]
        public ExternalPaymentsSubDocumentChoiceType ExternalPaymentsSubDocumentChoiceType;
    }
}
