/*
 * Carries the details of one auto-subscription payment: execution date, amount, commission, name,
 * a list of fields and a state string, all bound to XML elements. Each setter stores a value and
 * notifies only when it differs from the current one.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Payments;

namespace Jaltario.AutoPayments
{
    public class AutoSubscriptionPaymentDetails : ModelBase
    {
        private DateTimeHolder executionDate;

        [XmlElement("executionDate")]
        public DateTimeHolder ExecutionDate
        {
            get { return executionDate; }
            set
            {
                if (Equals(executionDate, value))
                {
                    return;
                }
                executionDate = value;
                NotifyOfPropertyChange(() => ExecutionDate);
            }
        }

        private Money amount;

        [XmlElement("amount")]
        public Money Amount
        {
            get { return amount; }
            set
            {
                if (Equals(amount, value))
                {
                    return;
                }
                amount = value;
                NotifyOfPropertyChange(() => Amount);
            }
        }

        private Money commission;

        /// <summary>
        /// The XML element is spelled "comission", so incoming data must use that spelling. The
        /// property can be renamed without affecting the XML, but changing the attribute text
        /// changes what is read and written.
        /// </summary>
        [XmlElement("comission")]
        public Money Commission
        {
            get { return commission; }
            set
            {
                if (Equals(commission, value))
                {
                    return;
                }
                commission = value;
                NotifyOfPropertyChange(() => Commission);
            }
        }

        private string name;

        [XmlElement("name")]
        public string Name
        {
            get { return name; }
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }
                name = value;
                NotifyOfPropertyChange(() => Name);
            }
        }

        private Field[] fields;

        /// <summary>
        /// XmlArray with XmlArrayItem expects a fields wrapper holding field children, each read as
        /// a Field. If the wrapper element is missing, the property stays null.
        /// </summary>
        [XmlArray("fields")]
        [XmlArrayItem("field", typeof (Field))]
        public Field[] Fields
        {
            get
            {
                return fields;
            }
            set
            {
                // Arrays compare by reference here, so assigning a new array with identical
                // contents still notifies. Editing an element inside the held array raises
                // nothing.
                if(Equals(fields, value))
                {
                    return;
                }
                fields = value;
                NotifyOfPropertyChange(() => Fields);
            }
        }

        private string state;

        [XmlElement("state")]
        public string State
        {
            get { return state; }
            set
            {
                if (string.Equals(state, value, StringComparison.Ordinal))
                {
                    return;
                }
                state = value;
                NotifyOfPropertyChange(() => State);
            }
        }
    }
}
