using Jaltario.Core;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Интерфейс сущности отображения всех операций.
    /// </summary>
    public interface IOperation
    {
        /// <summary>
        /// Время совершения операции.
        /// </summary>
        DateTimeHolder Date { get; }

        /// <summary>
        /// Описание операции.
        /// </summary>
        string Description { get; }
    }
}
