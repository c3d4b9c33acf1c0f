/*
 * Generic named setting read from XML: a name attribute, an enabled flag, and many optional
 * payloads such as strings, tarif plans, node settings, personalised params, links, push
 * platforms, hinted fields, banner and bank-service info, promoter flags and a count. Any payload
 * whose element is absent stays null, so a caller reads only the parts a given setting uses.
 * ToString returns the name, so lists of settings display by name.
 */
using System;
using System.Xml.Serialization;
using Jaltario.Common.Models;
using Jaltario.Core;

namespace Jaltario.Common.Configuration.AppConfigSetting
{
    public class Param
    {
        [XmlAttribute("name")]
        public String Name { get; set; }

        [XmlElement("enabled")]
        public bool Enabled { get; set; }

        [XmlArray("strings")]
        [XmlArrayItem("string", typeof(string))]
        public String[] Strings { get; set; }

        [XmlArray("tarifPlans")]
        [XmlArrayItem("tarifPlan", typeof(TarifPlan))]
        public TarifPlan[] TarifPlans { get; set; }

        [XmlArray("nodes")]
        [XmlArrayItem("node", typeof(NodeSetting))]
        public NodeSetting[] NodeSettings { get; set; }

        /// <summary>
        /// The element and type names keep the spelling personolized, and the XML must use
        /// personolizedParams to bind.
        /// </summary>
        [XmlArray("personolizedParams")]
        [XmlArrayItem("param", typeof(PersonolizedParam))]
        public PersonolizedParam[] PersonolizedParams { get; set; }

        [XmlElement("link")]
        public String Link { get; set; }

        [XmlElement("host")]
        public String Host { get; set; }
        
        [XmlElement("newVersion")]
        public string NewVersion { get; set; }

        [XmlArray("platforms")]
        [XmlArrayItem("platform", typeof(PushPlatform))]
        public PushPlatform[] PushPlatforms { get; set; }

        [XmlArray("hintedFields")]
        [XmlArrayItem("hintedField", typeof(HintedField))]
        public HintedField[] HintedFields { get; set; }

        [XmlElement("bannersGroupInfo")]
        public BannersGroupInfo BannersGroupInfo { get; set; }

        [XmlElement("bankServicesInfo")]
        public BankServicesInfo BankServicesInfo { get; set; }

        /// <summary>
        /// Kept as a string; nothing here parses it to a number.
        /// </summary>
        [XmlElement("amount")]
        public string Amount { get; set; }

        [XmlElement("promoterCode")]
        public PromoterInterface PromoterCode { get; set; }

        /// <summary>
        /// Nullable so that a missing count element reads as null rather than 0.
        /// </summary>
        [XmlElement("count")]
        public int? Count { get; set; }

        /// <summary>
        /// Returns null when the name attribute was missing.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
