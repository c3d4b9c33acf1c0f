namespace Jaltario.Common.Models
{
    /// <summary>
    /// Признаки важности новости
    /// </summary>
    public enum NewsImportance
    {
        /// <summary>
        /// none is 0 and covers news whose importance was not set.
        /// </summary>
        none,
        /// <summary>
        /// Важная
        /// </summary>
        HIGH,
        /// <summary>
        /// Неважная
        /// </summary>
        LOW
    }
}
