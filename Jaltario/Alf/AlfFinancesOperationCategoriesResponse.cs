/*
 * Deserializes a response element that carries the Alf service status, a card filter tree node and
 * a list of categories, each read from a category child of the categories element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Jaltario.Common.Models;

namespace Jaltario.Alf
{
    [XmlRoot("response")]
    public class AlfFinancesOperationCategoriesResponse : EmptyResponse
    {
        [XmlElement("alfServiceStatus")] public AlfServiceStatus AlfServiceStatus;
        [XmlElement("cardFilter")] public AlfTreeNode CardFilter;

        [XmlArray("categories")]
        [XmlArrayItem("category", typeof (AlfCategory))]
        public List<AlfCategory> Categories { get; set; }

    }
}
