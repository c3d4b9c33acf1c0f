/*
 * Holds the dialog content that Banner.IsValid requires when HasDialog is true: a title, short and
 * full texts each with its own foreground value, and button text, each mapped to an XML element.
 */
namespace Jaltario.Common.Configuration.AppConfigSetting
{
    using System;
    using System.Xml.Serialization;

    public class DialogBannerData
    {
        [XmlElement("title")]
        public String Title { get; set; }

        [XmlElement("smallText")]
        public String SmallText { get; set; }

        /// <summary>
        /// Foreground values stay plain strings; nothing here parses or checks them.
        /// </summary>
        [XmlElement("smallTextForeground")]
        public String SmallTextForeground { get; set; }

        [XmlElement("fullText")]
        public String FullText { get; set; }

        [XmlElement("fullTextForeground")]
        public String FullTextForeground { get; set; }

        [XmlElement("buttonText")]
        public String ButtonText { get; set; }
    }
}
