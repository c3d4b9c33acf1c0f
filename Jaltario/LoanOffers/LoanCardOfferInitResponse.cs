namespace Jaltario.LoanOffers
{
    using System.Xml.Serialization;
    using Common.Models;
    using Payments;

    /// <summary>
    /// Валидация срока кредита (заявка на кредитную карту)
    /// </summary>
    [XmlRoot("response")]
    public class LoanCardOfferInitResponse : EmptyResponse
    {
        /// <summary>
        /// Токен операции
        /// </summary>
        [XmlElement("transactionToken")]
        public string TransactionToken { get; set; }

        /// <summary>
        /// Условия кредита
        /// </summary>
        /// <remarks>
        /// Тег появляется в ответе, если срок кредита не вошел в допустимый диапазон
        /// </remarks>
        [XmlArray("loanCardOfferStage")]
        [XmlArrayItem("option", typeof(LoanCardOfferStageTypeOption))]
        public LoanCardOfferStageTypeOption[] LoanCardOfferStage { get; set; }

        /// <summary>
        /// Начальные данные расчета
        /// </summary>
        [XmlElement("initialData")]
        public InitialData InitialData { get; set; }
    }
}
