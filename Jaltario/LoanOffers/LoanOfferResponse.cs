namespace Jaltario.LoanOffers
{
    using System.Xml.Serialization;
    using Common.Models;

    /// <summary>
    /// Список активных предодобренных кредитных продуктов клиента
    /// </summary>
    [XmlRoot("response")]
    public class LoanOfferResponse : EmptyResponse
    {
        /// <summary>
        /// Список активных предодобренных кредитных продуктов клиента
        /// </summary>
        [XmlElement("offerInfoData")]
        public OfferInfoData OfferInfoData;
    }
}
