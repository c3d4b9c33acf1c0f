/*
 * Maps a response element holding the Alf service status and a categories list onto an
 * EmptyResponse subclass; each category child becomes an AlfCategory through XmlSerializer
 * attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Alf
{
    [XmlRoot("response")]
    public class AlfFinancesCategoryListResponse : EmptyResponse
    {
        [XmlElement("alfServiceStatus")] public AlfServiceStatus AlfServiceStatus;

        [XmlArray("categories")]
        [XmlArrayItem("category", typeof (AlfCategory))]
        public List<AlfCategory> Categories { get; set; }
    }
}
