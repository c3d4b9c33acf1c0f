namespace Jaltario.LoanOffers
{
    using System.Xml.Serialization;
    using Common.Models;

    /// <summary>
    /// Офис выдачи
    /// </summary>
    public class LoanCardOfferOffice : ModelBase
    {
        /// <summary>
        /// Адрес офиса
        /// </summary>
        [XmlElement("address")]
        public string Address;

        /// <summary>
        /// Наименование отделения банка
        /// </summary>
        [XmlElement("name")]
        public string Name;

        /// <summary>
        /// Номер ТБ
        /// </summary>
        [XmlElement("tb")]
        public string Tb;

        /// <summary>
        /// Номер ОСБ
        /// </summary>
        [XmlElement("osb")]
        public string Osb;

        /// <summary>
        /// Номер ВСП
        /// </summary>
        [XmlElement("vsp")]
        public string Vsp;
    }
}
