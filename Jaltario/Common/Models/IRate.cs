using Jaltario.Core;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Интерфейс элемента списка курсов валют.
    /// </summary>
    public interface IRate
    {
        /// <summary>
        /// Динамика курса.
        /// </summary>
        EnumHolder<Trend> Trend { get; }

        /// <summary>
        /// Тип курса.
        /// </summary>
        EnumHolder<CurrencyRateType> CurrencyRateType { get; }
    }
}
