using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Core;

namespace Jaltario.Payments
{
    /// <summary>
    /// One field of a payment form as the bank sends it:
    /// &lt;field&gt;&lt;name/&gt;&lt;title/&gt;&lt;type&gt;money&lt;/type&gt;&lt;required&gt;true&lt;/required&gt;...
    /// &lt;moneyType&gt;&lt;value&gt;10.00&lt;/value&gt;&lt;/moneyType&gt;&lt;/field&gt;.
    /// A single value comes in the element named after its kind (SingleFieldProperty), a choice of
    /// values in resourceType, listType or setType (MultiFieldProperty).
    /// </summary>
    public class Field
    {
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("title")]
        public string Title { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }

        [XmlElement("hint")]
        public string Hint { get; set; }

        [XmlElement("type")]
        public FieldTypeHolder Type { get; set; }

        [XmlElement("maxLength")]
        public int MaxLength { get; set; }

        [XmlElement("minLength")]
        public int MinLength { get; set; }

        [XmlElement("required")]
        public bool Required { get; set; }

        [XmlElement("editable")]
        public bool Editable { get; set; }

        [XmlElement("visible")]
        public bool Visible { get; set; }

        [XmlElement("changed")]
        public bool Changed { get; set; }

        [XmlElement("isSum")]
        public bool IsSum { get; set; }

        [XmlElement("dateType", typeof(SingleType))]
        [XmlElement("numberType", typeof(SingleType))]
        [XmlElement("stringType", typeof(SingleType))]
        [XmlElement("moneyType", typeof(SingleType))]
        [XmlElement("calendarType", typeof(SingleType))]
        [XmlElement("integerType", typeof(SingleType))]
        [XmlElement("booleanType", typeof(SingleType))]
        [XmlElement("agreementType", typeof(SingleType))]
        [XmlChoiceIdentifier("SingleTypeValueKind")]
        public SingleType SingleTypeValue { get; set; }

        [XmlIgnore]
        public SingleFieldProperty SingleTypeValueKind { get; set; }

        [XmlElement("resourceType", typeof(MultiType))]
        [XmlElement("listType", typeof(MultiType))]
        [XmlElement("setType", typeof(MultiType))]
        [XmlChoiceIdentifier("MultiTypeValueKind")]
        public MultiType MultiTypeValue { get; set; }

        [XmlIgnore]
        public MultiFieldProperty MultiTypeValueKind { get; set; }
    }

    /// <summary>
    /// The field type element; unknown type names read as FieldType.none.
    /// </summary>
    public class FieldTypeHolder : EnumHolder<FieldType>
    {
        public FieldTypeHolder()
        {
        }

        public FieldTypeHolder(FieldType value) : base(value)
        {
        }
    }

    /// <summary>
    /// A single field value; Currency is sent with money values.
    /// </summary>
    public class SingleType
    {
        [XmlElement("value")]
        public string Value { get; set; }

        [XmlElement("currency")]
        public Currency Currency { get; set; }
    }

    /// <summary>
    /// The values to choose from; the chosen one has Selected set.
    /// </summary>
    public class MultiType
    {
        [XmlArray("availableValues")]
        [XmlArrayItem("valueItem")]
        public ValueItem[] AvailableValues { get; set; }
    }

    public class ValueItem
    {
        [XmlElement("value")]
        public string Value { get; set; }

        [XmlElement("title")]
        public string Title { get; set; }

        [XmlElement("displayedValue")]
        public string DisplayedValue { get; set; }

        [XmlElement("selected")]
        public bool Selected { get; set; }

        [XmlElement("currency")]
        public Currency Currency { get; set; }
    }
}
