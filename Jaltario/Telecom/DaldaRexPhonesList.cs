/*
 * XML model for a phone list reply. Repeated phone elements map to Phones, and the recommended sum
 * and provider id are kept as strings.
 */
using System.Collections.Generic;

using System.Xml.Serialization;

namespace Jaltario.Telecom
{
    public class DaldaRexPhonesList
    {

        [XmlElement("phone")]
        public List<TelecomPhone> Phones { get; set; }

        [XmlElement("recommendedSum")]
        public string RecommendedSum { get; set; }
        
        [XmlElement("daldaRexProviderID")]
        public string DaldaRexProviderID { get; set; }
    }
}
