namespace Jaltario.Common.Models
{
    /// <summary>
    /// How the card is identified in a currency transfer.
    /// </summary>
    public enum CardsCurrencyFieldType
    {
        /// <summary>
        /// None
        /// </summary>
        none = 0,
        /// <summary>
        /// Номер карты
        /// </summary>
        cardNumber = 1,
        /// <summary>
        /// Номер телефона
        /// </summary>
        phoneNumber = 2
    }
}
