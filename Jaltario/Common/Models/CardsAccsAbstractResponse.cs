using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Statement for a card or account: the operations, the balances and the charges for the
    /// period.
    /// </summary>
    [XmlRoot("response")]
    public class CardsAccsAbstractResponse : EmptyResponse
    {
        /// <summary> Операции по карте/счету </summary>
        [XmlArray("operations")]
        [XmlArrayItem("operation", typeof(Operation))]
        public Operation[] Operations;

        /// <summary> Балансы по карте/счету </summary>
        [XmlElement("balances")]
        public Balances Balances;

        /// <summary> Списания за период </summary>
        [XmlElement("chargeForPeriod")]
        public string ChargeForPeriod;
    }
}
