/*
 * Models one point of an automatic-payments graph: a date, an amount and a status, each read from
 * the XML element named in its attribute. Setters skip equal values before notifying, and the
 * Status setter also notifies for the computed StatusString.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.AutoPayments
{
    public class AutoPaymentsGraphElement : ModelBase
    {
        private DateTimeHolder date;

        [XmlElement("date")]
        public DateTimeHolder Date
        {
            get { return date; }
            set
            {
                if (Equals(date, value))
                {
                    return;
                }
                date = value;
                NotifyOfPropertyChange(() => Date);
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

        private EnumHolder<GraphElementStatus> status;

        [XmlElement("status")]
        public EnumHolder<GraphElementStatus> Status
        {
            get { return status; }
            set
            {
                if (Equals(status, value))
                {
                    return;
                }
                status = value;
                NotifyOfPropertyChange(() => StatusString);
                NotifyOfPropertyChange(() => Status);
            }
        }

        public string StatusString
        {
            // This dereferences Status, so reading it before a status is assigned throws. Being
            // get-only, it is not written by XmlSerializer.
            get { return Helpers.ToStringPresent(Status.Value); }
        }
    }
}
