/*
 * Holds the XML-serialized settings of an automatic payment: status, execution event type and
 * description, floor and total amount limits with their period, a start date and a name. Each
 * setter compares the new value with the stored one and returns early when they are equal, so
 * change notifications fire only on real changes. StatusString is computed from Status and has no
 * field of its own, so the Status setter also raises the notification for StatusString.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Core;

namespace Jaltario.AutoPayments
{
    public class AutoPaymentParameters : ModelBase
    {
        private EnumHolder<AutoPaymentStatus> status;

        [XmlElement("status")]
        public EnumHolder<AutoPaymentStatus> Status
        {
            get { return status; }
            set
            {
                // This is the static object.Equals: two nulls count as equal, and otherwise the
                // left operand's Equals decides. Whether a new holder wrapping the same enum value
                // skips notification therefore depends on how EnumHolder defines equality.
                if (Equals(status, value))
                {
                    return;
                }
                status = value;
                // StatusString has no setter, so this is the only place its listeners learn that
                // its text changed. Without this call, anyone watching StatusString would keep the
                // old value.
                NotifyOfPropertyChange(() => StatusString);
                NotifyOfPropertyChange(() => Status);
            }
        }

        private string executionEventDescription;

        [XmlElement("executionEventDescription")]
        public string ExecutionEventDescription
        {
            get { return executionEventDescription; }
            set
            {
                // Ordinal comparison is case-sensitive and treats null and an empty string as
                // different, so switching between them still raises a notification.
                if (string.Equals(executionEventDescription, value, StringComparison.Ordinal))
                {
                    return;
                }
                executionEventDescription = value;
                NotifyOfPropertyChange(() => ExecutionEventDescription);
            }
        }

        private EnumHolder<ExecutionEventType> executionEventType;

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

        private Money floorLimit;

        [XmlElement("floorLimit")]
        public Money FloorLimit
        {
            get { return floorLimit; }
            set
            {
                if (Equals(floorLimit, value))
                {
                    return;
                }
                floorLimit = value;
                NotifyOfPropertyChange(() => FloorLimit);
            }
        }

        private Money totalAmountLimit;

        [XmlElement("totalAmountLimit")]
        public Money TotalAmountLimit
        {
            get { return totalAmountLimit; }
            set
            {
                if (Equals(totalAmountLimit, value))
                {
                    return;
                }
                totalAmountLimit = value;
                NotifyOfPropertyChange(() => TotalAmountLimit);
            }
        }

        private EnumHolder<TotalAmountPeriod> totalAmountPeriod;

        [XmlElement("totalAmountPeriod")]
        public EnumHolder<TotalAmountPeriod> TotalAmountPeriod
        {
            get { return totalAmountPeriod; }
            set
            {
                if (Equals(totalAmountPeriod, value))
                {
                    return;
                }
                totalAmountPeriod = value;
                NotifyOfPropertyChange(() => TotalAmountPeriod);
            }
        }

        /// <summary>
        /// The start date is a plain integer here, unlike the string start date in
        /// LongOfferLongOfferParameters. XmlSerializer needs integer text in the startDate element
        /// or deserialization fails. If the element is absent, the value stays at 0.
        /// </summary>
        private int startDate;

        [XmlElement("startDate")]
        public int StartDate
        {
            get { return startDate; }
            set
            {
                if (startDate == value)
                {
                    return;
                }
                startDate = value;
                NotifyOfPropertyChange(() => StartDate);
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

        public string StatusString
        {
            // This reads Status.Value directly, so Status must be non-null before the getter runs.
            // Because the property is get-only, XmlSerializer leaves it out when writing the
            // object.
            get { return Helpers.ToStringPresent(Status.Value); }
        }
    }
}
