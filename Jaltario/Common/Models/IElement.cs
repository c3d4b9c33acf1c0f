using Jaltario.Core;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Информация о платеже по кредиту.
    /// </summary>
    public interface IElement
    {
        /// <summary>
        /// Состояние платежа.
        /// </summary>
        EnumHolder<LoanPayState> State { get; }

        /// <summary>
        /// Номер платежа.
        /// </summary>
        int PaymentNumber { get; }

        /// <summary>
        /// Дата платежа.
        /// </summary>
        DateTimeHolder Date { get; }
    }
}
