/*
 * Holds one agreement read from XML: a numeric id, agreement details, a department and products,
 * plus a display name. Every setter returns early when the new value equals the old one, so change
 * notifications fire only on a real change. Strings are compared ordinally and other members
 * through object.Equals.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Core.Interfaces;

namespace Jaltario.Common.Models
{
    public class Agreement : ModelBase, IAgreement
    {
        private int id;
        private AgreementInfo agreementInfo;
        private Department department;
        private Products products;
        private string name;

        [XmlElement("id")]
        public int Id
        {
            get { return id; }
            set
            {
                if (id == value)
                    return;
                id = value;
                NotifyOfPropertyChange("Id");
            }
        }

        [XmlElement("agreementInfo")]
        public AgreementInfo AgreementInfo
        {
            get { return agreementInfo; }
            set
            {
                if (Equals(agreementInfo, value))
                    return;
                agreementInfo = value;
                NotifyOfPropertyChange("AgreementInfo");
            }
        }

        [XmlElement("department")]
        public Department Department
        {
            get { return department; }
            set
            {
                if (Equals(department, value))
                    return;
                department = value;
                NotifyOfPropertyChange("Department");
            }
        }

        [XmlElement("products")]
        public Products Products
        {
            get { return products; }
            set
            {
                if (Equals(products, value))
                    return;
                products = value;
                // ProductsIsVisible is computed from Products, so its notification is raised here
                // as well. Without it, a binding to the visibility string would keep the old
                // state.
                NotifyOfPropertyChange("ProductsIsVisible");
                NotifyOfPropertyChange("Products");
            }
        }

        /// <summary>
        /// Has no XmlElement attribute, but as a public read-write property XmlSerializer still
        /// maps it, by default to an element named Name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                if (string.Equals(name, value, StringComparison.Ordinal))
                    return;
                name = value;
                NotifyOfPropertyChange("Name");
            }
        }

        /// <summary>
        /// A null Products gives "Collapsed" and any non-null value gives "Visible".
        /// </summary>
        public string ProductsIsVisible => Products == null ? "Collapsed" : "Visible";
    }
}
