namespace Jaltario.Common.Models
{
    /// <summary>
    /// Информация о платеже.
    /// </summary>
    public interface IAutopaymentElement
    {
        /// <summary>
        /// Дата платежа.
        /// </summary>
        string Date { get; }

        /// <summary>
        /// Статус платежа.
        /// </summary>
        string Status { get; }
    }
}
