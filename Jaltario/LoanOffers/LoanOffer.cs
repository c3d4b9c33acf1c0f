/// <summary>
/// Описание класса кредитной программы
/// </summary>
namespace Jaltario.LoanOffers
{
    using Common.Models;
    using System.Xml.Serialization;

    /// <summary>
    /// Описание класса кредитной программы
    /// </summary>
    public class LoanOffer : ModelBase
    {
        /// <summary>
        /// название кредитной программы
        /// </summary>
        [XmlElement("name")]
        public string Name;

        /// <summary>
        /// размер процентной ставки
        /// </summary>
        [XmlElement("procentRate")]
        public string ProcentRate;

        /// <summary>
        /// максимальный срок кредита
        /// </summary>
        [XmlElement("maxDuration")]
        public string MaxDuration;

        /// <summary>
        /// максимальная сумма кредита (если валюта = рубль, то знак рубля будет приходить в текстовом виде в теге maxLimitAmount(т.к. рубль может не соответствовать международному формату денег 
        /// и не отнаситься к спецсимволам для отображения символа рубля))
        /// </summary>
        [XmlElement("maxLimitAmount")]
        public string MaxLimitAmount;

        /// <summary>
        /// содержит код валюты, а также символ валюты
        /// </summary>
        [XmlElement("currency")]
        public Currency Currency;
    }
}
