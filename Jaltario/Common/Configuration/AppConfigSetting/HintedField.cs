/*
 * Maps the document, title and name attributes of one hintedField element to strings; Param
 * collects these in its HintedFields array.
 */
namespace Jaltario.Common.Configuration.AppConfigSetting
{
    using System;
    using System.Xml.Serialization;

    public class HintedField
    {
        [XmlAttribute("document")]
        public String Document { get; set; }

        [XmlAttribute("title")]
        public String Title { get; set; }

        [XmlAttribute("name")]
        public String Name { get; set; }
    }
}
