/*
 * Models a node of a category tree read from XML: a value, a label and child nodes, plus a local
 * IsChecked flag. The children are AlfTreeNode instances themselves, so a nodeList element holding
 * node elements can nest to any depth. Each setter returns early on an unchanged value and
 * otherwise calls NotifyOfPropertyChange.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Alf
{
    public class AlfTreeNode : ModelBase
    {
        private string value;
        private string label;
        private AlfTreeNode[] categories;
        private bool isChecked;

        [XmlElement("value")]
        public string Value
        {
            get { return value; }
            set
            {
                // this.value refers to the field, while the bare value is the setter argument,
                // which shadows the field's name.
                if (string.Equals(this.value, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.value = value;
                NotifyOfPropertyChange(() => Value);
            }
        }

        [XmlElement ("label")]
        public string Label
        {
            get { return label; }
            set
            {
                if (string.Equals(label, value, StringComparison.Ordinal))
                {
                    return;
                }
                label = value;
                NotifyOfPropertyChange(() => Label);
            }
        }

        [XmlArray("nodeList"), XmlArrayItem("node", typeof(AlfTreeNode))]
        public AlfTreeNode[] Categories
        {
            get { return categories; }
            set
            {
                // Arrays compare by reference, so replacing an element in place raises no
                // notification; only assigning a different array does.
                if (Equals(categories, value))
                {
                    return;
                }
                categories = value;
                NotifyOfPropertyChange(() => Categories);
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                NotifyOfPropertyChange(() => IsChecked);
            }
        }
    }
}
