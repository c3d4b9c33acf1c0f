/*
 * Carries values that XmlSerializer reads and writes under lower-camel element names, and raises
 * change notifications through ModelBase for the members backed by private fields. Each of those
 * setters compares the incoming value with the stored one and returns early when they match.
 * Otherwise it stores the value and calls NotifyOfPropertyChange with a lambda naming the
 * property. Status and UsageCounter are plain public fields, so assigning them raises no
 * notification, though XmlSerializer still handles both. UsageCounter has no XmlElement attribute,
 * so its element name is its own member name.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Payments;

namespace Jaltario.TemplatePayment
{
    /// <summary>
    /// Сущность шаблона платежей.
    /// </summary>
    public class EribTemplate : ModelBase
    {
        private bool _available;

        /// <summary>
        /// признак доступности шаблона.
        /// </summary>
        [XmlElement("available")]
        public bool Available
        {
            get { return _available; }
            set
            {
                // Assigning the same flag again returns here, so listeners are notified only when
                // the value actually flips, e.g. from false to true.
                if (_available == value) return;
                _available = value;
                NotifyOfPropertyChange(() => Available);
            }
        }

        /// <summary>
        /// Состояние шаблона.
        /// </summary>
        [XmlElement("status")]
        public EnumHolder<PaymentState> Status;

        /// <summary>
        /// Идентификатор шаблона.
        /// </summary>
        private string _templateId;

        /// <summary>
        /// Наименование шаблона.
        /// </summary>
        private string _templateName;

        /// <summary>
        /// Сумма операции.
        /// </summary>
        private Money _amount;

        /// <summary>
        /// Тип шаблона.
        /// </summary>
        private EnumHolder<EribTemplateType> _templateType;

        /// <summary>
        /// Форма.
        /// </summary>
        private string _form;
               

        /// <summary>
        /// Идентификатор шаблона.
        /// </summary>
        [XmlElement("templateId")]
        public string TemplateId
        {
            get { return _templateId; }
            set
            {
                // The static string.Equals compares ordinally and accepts null, so null over null
                // counts as unchanged, while null to any string counts as a change and notifies.
                if (string.Equals(_templateId,value)) return;
                _templateId = value;
                NotifyOfPropertyChange(() => TemplateId);
            }
        }

        /// <summary>
        /// Наименвоание шаблона.
        /// </summary>
        [XmlElement("templateName")]
        public string TemplateName
        {
            get { return _templateName; }
            set
            {
                if (string.Equals(_templateName,value)) return;
                _templateName = value;
                NotifyOfPropertyChange(() => TemplateName);
            }
        }

        /// <summary>
        /// сумма платежа.
        /// </summary>
        [XmlElement("amount")]
        public Money Amount
        {
            get { return _amount; }
            set
            {
                // object.Equals returns true for the same reference or for two nulls and otherwise
                // defers to the stored Money's Equals, so whether an equal but distinct instance
                // notifies depends on that type.
                if (Equals(_amount,value)) return;
                _amount = value;
                NotifyOfPropertyChange(() => Amount);
            }
        }

        /// <summary>
        /// тип шаблона.
        /// </summary>
		[XmlElement("templateType")]
        public EnumHolder<EribTemplateType> TemplateType
        {
            get { return _templateType; }
            set
            {
                if (Equals(_templateType,value)) return;
                _templateType = value;
                NotifyOfPropertyChange(() => TemplateType);
            }
        }

        /// <summary>
        /// Форма.
        /// </summary>
        [XmlElement("form")]
		public string Form
        {
            get { return _form; }
            set
            {
                if (string.Equals(_form, value)) return;
                _form = value;
                NotifyOfPropertyChange(() => Form);
            }
        }

        /// <summary>
        /// количество использований.
        /// </summary>
        public int  UsageCounter;
    }
}
