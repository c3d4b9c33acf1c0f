/*
 * Holds a department's address and tbName as read from XML. Each setter raises a notification only
 * when an ordinal comparison finds a different value.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Core.Interfaces;

namespace Jaltario.Common.Models
{
    public class Department : ModelBase, IDepartment
    {
        private string address;
        private string tbName;

        [XmlElement("address")]
        public string Address
        {
            get { return address; }
            set
            {
                // In an ordinal comparison, null and an empty string differ, so switching between
                // them notifies.
                if (string.Equals(address, value, StringComparison.Ordinal))
                    return;
                address = value;
                NotifyOfPropertyChange("Address");
            }
        }

        [XmlElement("tbName")]
        public string TbName
        {
            get { return tbName; }
            set
            {
                if (string.Equals(tbName, value, StringComparison.Ordinal))
                    return;
                tbName = value;
                NotifyOfPropertyChange("TbName");
            }
        }
    }
}
