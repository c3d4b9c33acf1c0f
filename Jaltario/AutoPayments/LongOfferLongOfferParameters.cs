/*
 * Holds the schedule and settings of a long offer: start and end dates, execution event
 * description and type, priority, office and name, each mapped to an XML element. Every string
 * setter uses ordinal comparison and returns early on equal text, and the event type is compared
 * with object.Equals, so notifications fire only for real changes. No property is derived from
 * another, so each setter notifies for itself alone.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.AutoPayments
{
    public class LongOfferLongOfferParameters : ModelBase
    {
        /// <summary>
        /// Dates are kept as the raw element text and are not parsed, so nothing here checks their
        /// format or that the start precedes the end. Comparing them as strings is ordinal, not
        /// chronological.
        /// </summary>
        private string startDate;

        [XmlElement("startDate")]
        public string StartDate
        {
            get { return startDate; }
            set
            {
                if (string.Equals(startDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                startDate = value;
                NotifyOfPropertyChange(() => StartDate);
            }
        }

        private string endDate;

        [XmlElement("endDate")]
        public string EndDate
        {
            get { return endDate; }
            set
            {
                if (string.Equals(endDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                endDate = value;
                NotifyOfPropertyChange(() => EndDate);
            }
        }

        private string executionEventDescription;

        [XmlElement("executionEventDescription")]
        public string ExecutionEventDescription
        {
            get { return executionEventDescription; }
            set
            {
                if (string.Equals(executionEventDescription, value, StringComparison.Ordinal))
                {
                    return;
                }
                executionEventDescription = value;
                NotifyOfPropertyChange(() => ExecutionEventDescription);
            }
        }

        private EnumHolder<ExecutionEventType> executionEventType;

        /// <summary>
        /// This uses the same ExecutionEventType holder as AutoPaymentParameters, but this class
        /// has no derived status text, so only this property is notified.
        /// </summary>
        [XmlElement("executionEventType")]
        public EnumHolder<ExecutionEventType> ExecutionEventType
        {
            get { return executionEventType; }
            set
            {
                if (Equals(executionEventType, value))
                {
                    return;
                }
                executionEventType = value;
                NotifyOfPropertyChange(() => ExecutionEventType);
            }
        }

        /// <summary>
        /// Priority is held as text. If it is ever ordered as a string, ordinal order puts "10"
        /// before "9", so convert it to a number before comparing.
        /// </summary>
        private string priority;

        [XmlElement("priority")]
        public string Priority
        {
            get { return priority; }
            set
            {
                if (string.Equals(priority, value, StringComparison.Ordinal))
                {
                    return;
                }
                priority = value;
                NotifyOfPropertyChange(() => Priority);
            }
        }

        private string office;

        [XmlElement("office")]
        public string Office
        {
            get { return office; }
            set
            {
                if (string.Equals(office, value, StringComparison.Ordinal))
                {
                    return;
                }
                office = value;
                NotifyOfPropertyChange(() => Office);
            }
        }

        /// <summary>
        /// Like the other strings here, an empty name and a null name count as different values, so
        /// replacing one with the other raises a notification.
        /// </summary>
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
    }
}
