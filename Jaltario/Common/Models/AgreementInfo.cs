/*
 * Carries an agreement's number, date and prolongation rejection date as raw strings from XML
 * elements. Nothing here parses or checks them, so whatever the XML holds passes through
 * unchanged. Setters compare ordinally, so a value that differs only in case still counts as a
 * change and notifies.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Core.Interfaces;

namespace Jaltario.Common.Models
{
    public class AgreementInfo : ModelBase, IAgreementInfo
    {
        private string number;
        /// <summary>
        /// Kept as a string rather than a DateTime, so an empty or oddly formatted element still
        /// deserializes.
        /// </summary>
        private string date;
        private string prolongationRejectionDate;

        [XmlElement("number")]
        public string Number
        {
            get { return number; }
            set
            {
                if (string.Equals(number, value, StringComparison.Ordinal))
                    return;
                number = value;
                NotifyOfPropertyChange("Number");
            }
        }

        [XmlElement("date")]
        public string Date
        {
            get { return date; }
            set
            {
                if (string.Equals(date, value, StringComparison.Ordinal))
                    return;
                date = value;
                NotifyOfPropertyChange("Date");
            }
        }

        [XmlElement("prolongationRejectionDate")]
        public string ProlongationRejectionDate
        {
            get { return prolongationRejectionDate; }
            set
            {
                if (string.Equals(prolongationRejectionDate, value, StringComparison.Ordinal))
                    return;
                prolongationRejectionDate = value;
                NotifyOfPropertyChange("ProlongationRejectionDate");
            }
        }
    }
}
