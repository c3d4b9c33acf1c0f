/*
 * Declares the XML replies of the payment flow and of the promo code, history and template lists.
 * PaymentResponse is the central one: a payment step returns initial form data or a filled
 * document, plus a confirmation stage and a transaction token, and its PaymentType reads the form
 * type from whichever part is present. JurPaymentSaveResponse extends it with billing payments;
 * the other classes are root 'response' wrappers around one list or value.
 */
using System;
using System.Resources;
using System.Xml;
using System.Xml.Serialization;
using Jaltario.Common;
using Jaltario.Common.BaseInterfaces;
using Jaltario.Common.Models;
using Jaltario.Payments;
using Jaltario.Payments.Models;
using Jaltario.Resources;
using Jaltario.ServicePayment;
using Jaltario.ServicesPayment;
using Jaltario.Core.Base;
using Jaltario.Groups;
using Jaltario.PowerPointPayment;
using Jaltario.ePayment.multiTemplate;
using Jaltario.Common.ViewModelsCore;
using Jaltario.Api.Portable;
using Jaltario.Common.Loggers;
using Jaltario.TemplatePayment;
using Jaltario.Core;
using Jaltario.Interfaces.BaseInterfaces;

namespace Jaltario.Payments
{
    [XmlRoot("response")]
    public class PaymentResponse : EmptyResponse
    {
        /// <summary>
        /// Stored exactly as received; trimming happens on each read.
        /// </summary>
        private string _transactionToken;

        [XmlElement("initialData")]
        public InitialData InitialData;

        [XmlElement("document")]
        public Document Document;

        [XmlElement("confirmStage")]
        public ConfirmStage ConfirmStage;

        [XmlElement("transactionToken")]
        public string TransactionToken
        {
            // Whitespace around the XML text is removed on read, and a null token stays null.
            get { return _transactionToken?.Trim(); }
            set { _transactionToken = value; }
        }

        [XmlElement("autopayable")]
        public bool Autopayable;

        /// <summary>
        /// Not bound to XML, so it keeps its default false after deserialization unless code sets
        /// it.
        /// </summary>
        [XmlIgnore]
        public bool IsPostConfirm;

        public PaymentFormType PaymentType
        {
            get
            {
                // InitialData is checked first, so when a reply carries both parts the initial
                // form type wins; with neither part the result is PaymentFormType.none.
                if (InitialData != null)
                    return InitialData.Form.Value;
                if (Document != null)
                    return Document.Form.Value;
                return PaymentFormType.none;
            }
        }
    }

    [XmlRoot("response")]
    public class JurPaymentSaveResponse : PaymentResponse
    {
        /// <summary>
        /// Adds the 'billingPayments' list to everything PaymentResponse already reads.
        /// </summary>
        [XmlArray("billingPayments")]
        [XmlArrayItem("payment", typeof(Payment))]
        public Payment[] Payments;
    }

    [XmlRoot("response")]
    public class PaymentCheckResponse : EmptyResponse
    {
        [XmlElement("DocumentCheck")]
        public DocumentCheck Check;
    }

    [XmlRoot("response")]
    public class PaymentsListResponse : EmptyResponse
    {
        [XmlArray("operations")]
        [XmlArrayItem("operation", typeof(HistoryOperation))]
        public HistoryOperation[] Operations;

        /// <summary>
        /// Has no XML attribute, so XmlSerializer binds it to an element named 'Length'.
        /// </summary>
        public int Length;
    }

    [XmlRoot("response")]
    public class PromoCodeSaveResponse : EmptyResponse
    {
        [XmlElement("promocode")]
        public PromoCode PromoCode;
    }

    [XmlRoot("response")]
    public class PromocodesListResponse : EmptyResponse
    {
        [XmlArray("activePromoCodes")]
        [XmlArrayItem("activePromoCode", typeof(ActivePromoCode))]
        public ActivePromoCode[] ActivePromoCode { get; set; }

        /// <summary>
        /// Archived codes use the same ActivePromoCode item type as active ones.
        /// </summary>
        [XmlArray("archivePromoCodes")]
        [XmlArrayItem("archivePromoCode", typeof(ActivePromoCode))]
        public ActivePromoCode[] ArchivePromoCode { get; set; }
    }

    [XmlRoot("response")]
    public class TemplateListResponse : EmptyResponse
    {
        [XmlArray("templateList")]
        [XmlArrayItem("card", typeof(Card))]
        public Card[] Cards;
    }

    [XmlRoot("response")]
    public class EribTemplateListResponse : EmptyResponse
    {
        [XmlArray("templates")]
        [XmlArrayItem("template", typeof(EribTemplate))]
        public EribTemplate[] Templates;
    }

    [XmlRoot("response")]
    public class EribTemplateGetNameResponse : EmptyResponse
    {
        [XmlElement("templateName")]
        public string TemplateName;
    }
}
