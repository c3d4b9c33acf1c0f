using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Kind of regular payment; none means unknown.
    /// </summary>
    public enum AutoPaymentType
    {
        /// <summary>
        /// Неизвестный
        /// </summary>
        none,

        /// <summary>
        /// Длинная оферта
        /// </summary>
        longOffer,

        /// <summary>
        /// Автоплатеж
        /// </summary>
        autoPayment,

        /// <summary>
        /// Автоподписка
        /// </summary>
        autoSubscription,

        /// <summary>
        /// Автоперевод
        /// </summary>
        autoTransfer,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        PhoneInternet = autoPayment,
        PrivateTransfers = autoTransfer,
        PrivateTransfersToAnotherBank = autoSubscription
    }
}
