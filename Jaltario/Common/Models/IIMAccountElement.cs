using Jaltario.Core;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Интерфейс сущности отображения детальной информации по счету.
    /// </summary>
    public interface IIMAccountElement
    {
        /// <summary>
        /// Дата совершения операции.
        /// </summary>
        DateTimeHolder Date { get; }

        /// <summary>
        /// Валюта операции.
        /// </summary>
        string Currency { get; }
    }
}
