/*
 * Models a record whose members XmlSerializer maps to lower-camel element names; every property is
 * backed by a private field and calls NotifyOfPropertyChange only when an assignment changes the
 * value. Strings are compared with the ordinal, null-aware string.Equals, while State, Payer and
 * Card are compared with object.Equals, which falls back to each type's own Equals. Card has no
 * XmlElement attribute, so XmlSerializer uses the member name Card as its element name.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Core;

namespace Jaltario.TemplatePayment
{
    /// <summary>
    /// сущность шаблона СМС-банка.
    /// </summary>
    public class SmsTemplate : ModelBase
    {
        private string _id;
        private string _smsTemplateName;
        private EnumHolder<SmsTempStatus> _state;
        private string _error;
        private string _recipient;
        private Payer _payer;
        private Card _card;


        /// <summary>
        /// Id шаблона.
        /// </summary>
        [XmlElement("id")]
        public string Id
        {
            get { return _id; }
            set
            {
                if (string.Equals(_id, value)) return;
                _id = value;
                NotifyOfPropertyChange(() => Id);
            }
        }

        /// <summary>
        /// Имя шаблона SMS.
        /// </summary>
        [XmlElement("smsTemplateName")]
        public string SmsTemplateName
        {
            get { return _smsTemplateName; }
            set
            {
                if (string.Equals(_smsTemplateName, value)) return;
                _smsTemplateName = value;
                NotifyOfPropertyChange(() => SmsTemplateName);
            }
        }

        /// <summary>
        /// Состояние шаблона.
        /// </summary>
		[XmlElement("state")]
        public EnumHolder<SmsTempStatus> State
        {
            get { return _state; }
            set
            {
                // State is compared through object.Equals, so two nulls count as unchanged and a
                // switch from null to a value always notifies.
                if (Equals(_state, value)) return;
                _state = value;
                NotifyOfPropertyChange(() => State);
            }
        }

        /// <summary>
        /// Код ошибки.
        /// </summary>
		[XmlElement("error")]
        public string Error
        {
            get { return _error; }
            set
            {
                // Error uses the same ordinal check, so setting an identical code again raises
                // nothing.
                if (string.Equals(_error, value)) return;
                _error = value;
                NotifyOfPropertyChange(() => Error);
            }
        }

        /// <summary>
        /// Получатель.
        /// </summary>
		[XmlElement("recipient")]
        public string Recipient
        {
            get { return _recipient; }
            set
            {
                if (string.Equals(_recipient, value)) return;
                _recipient = value;
                NotifyOfPropertyChange(() => Recipient);
            }
        }

        /// <summary>
        /// Плательщик.
        /// </summary>
		[XmlElement("payer")]
        public Payer Payer
        {
            get { return _payer; }
            set
            {
                // Only replacing the Payer reference can notify here; edits to the nested Payer's
                // Name or Value notify on that Payer's own properties, not as a Payer change on
                // this object.
                if (Equals(_payer, value)) return;
                _payer = value;
                NotifyOfPropertyChange(() => Payer);
            }
        }

        /// <summary>
        /// Карта плательщика.
        /// </summary>
        public Card Card
        {
            get { return _card; }
            set
            {
                if (Equals(_card, value)) return;
                _card = value;
                NotifyOfPropertyChange(() => Card);
            }
        }
    }
}
