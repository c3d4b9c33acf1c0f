/*
 * Holds a region read from XML: a string id, name, description and an optional parent region of
 * the same type, so regions can form a chain upward. GetScannableValue reduces the description to
 * a compact lowercase key for matching.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Core.Interfaces;

namespace Jaltario.Common.Models
{
    public class Region : ModelBase, IRegion, IScannableModel
    {
        private string id;
        private string name;
        private string description;
        /// <summary>
        /// A nested region of the same shape. A null parent ends the chain.
        /// </summary>
        private Region parent;

        [XmlElement("id")]
        public string Id
        {
            get { return id; }
            set
            {
                if (string.Equals(id, value, StringComparison.Ordinal))
                    return;
                id = value;
                NotifyOfPropertyChange("Id");
            }
        }

        [XmlElement("name")]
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

        [XmlElement("description")]
        public string Description
        {
            get { return description; }
            set
            {
                if (string.Equals(description, value, StringComparison.Ordinal))
                    return;
                description = value;
                NotifyOfPropertyChange("Description");
            }
        }

        [XmlElement("parent")]
        public Region Parent
        {
            get { return parent; }
            set
            {
                // Goes through object.Equals, so the comparison follows Region's equality, which
                // is reference equality unless ModelBase overrides it.
                if (Equals(parent, value)) 
                    return;
                parent = value;
                NotifyOfPropertyChange("Parent");
            }
        }

        public string GetScannableValue()
        {
            // A null description becomes empty. The text is then lowercased with the current
            // culture, and spaces, dots and commas are removed. For example, "St. Petersburg,
            // North" becomes "stpetersburgnorth".
            return (Description ?? string.Empty).ToLower().Replace(" ", string.Empty).Replace(".", string.Empty).Replace(",", string.Empty);
        }
    }
}
