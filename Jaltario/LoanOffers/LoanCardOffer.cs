namespace Jaltario.LoanOffers
{
    using System.Xml.Serialization;
    using Common.Models;
    using Core;

    /// <summary>
    /// Описание класса кредитной карты
    /// </summary>
    public class LoanCardOffer : ModelBase
    {
        /// <summary>
        /// название кредитной карты
        /// </summary>
        [XmlElement("name")]
        public string Name;

        /// <summary>
        /// максимальная сумма кредита (данное значение равно значению лимита в КИС)
        /// </summary>
        [XmlElement("maxLimitAmount")]
        public double MaxLimitAmount;

        /// <summary>
        /// содержит код валюты, а также символ валюты
        /// </summary>
        [XmlElement("currency")]
        public Currency Currency;

        /// <summary>
        /// привелигированное предложение (возможные значения: OWN, NEW)
        /// </summary>
        [XmlElement("offerType")]
        public EnumHolder<OfferType> OfferType;

        /// <summary>
        /// Код типа новой карты
        /// </summary>
        [XmlElement("newCardType")]
        public string NewCardType;
    }
}
