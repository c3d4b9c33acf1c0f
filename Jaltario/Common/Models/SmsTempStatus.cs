namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0 and covers a template whose status was not set.
    /// </summary>
    public enum SmsTempStatus
    {
        /// <summary>
        /// Append new statuses at the end so the existing values keep their numbers.
        /// </summary>
        none,
        /// <summary>
        /// Шаблон активен.
        /// </summary>
        active,
        /// <summary>
        /// Шаблон неактивен.
        /// </summary>
        inactive,
        /// <summary>
        /// В шаблоне обнаружены ошибки.
        /// </summary>
        error
    }
}
