namespace Jaltario.LoanOffers
{
    using System.Xml.Serialization;
    using Common.Models;

    /// <summary>
    /// Офисы выдачи кредитной карты
    /// </summary>
    [XmlRoot("response")]
    public class LoanCardOfferOfficeResponse : EmptyResponse
    {
        /// <summary>
        /// Список офисов выдачи кредитной карты
        /// </summary>
        [XmlArray("officeList")]
        [XmlArrayItem("office", typeof(LoanCardOfferOffice))]
        public LoanCardOfferOffice[] OfficeList { get; set; }
    }
}
