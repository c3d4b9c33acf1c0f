/*
 * Binds a response whose phonesInfo wrapper holds info entries. The nested Info class is the item
 * type, and each entry pairs a phone string with a containsPro flag.
 */
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Crowdgifting
{
    [XmlRoot("response")]
    public class CrowdgiftingCheckPhonesResponse : EmptyResponse
    {
        [XmlArray("phonesInfo")]
        [XmlArrayItem("info", typeof(Info))]
        public Info[] PhonesInfo;

        public class Info
        {
            [XmlElement("phone")]
            public string Phone;

            [XmlElement("containsPro")]
            public bool ContainsPro;
        }
    }
}
