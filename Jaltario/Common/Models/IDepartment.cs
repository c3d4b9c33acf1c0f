namespace Jaltario.Common.Models
{
    /// <summary>
    /// Интерфейс отделения банка.
    /// </summary>
    public interface IDepartment
    {
        /// <summary>
        /// Адрес отделения.
        /// </summary>
        string Address { get; }

        /// <summary>
        /// Название территориального банка.
        /// </summary>
        string TbName { get; }
    }
}
