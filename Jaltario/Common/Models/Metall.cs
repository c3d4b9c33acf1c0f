namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0. The metals use their Latin names in lowercase.
    /// </summary>
    public enum Metall
    {
        /// <summary>
        /// Append new metals at the end so the existing values keep their numbers.
        /// </summary>
        none,
        /// <summary>
        /// Золото
        /// </summary>
        aurum,

        /// <summary>
        /// Серебро
        /// </summary>
        argentum,

        /// <summary>
        /// Платина
        /// </summary>
        platinum,

        /// <summary>
        /// Палладий
        /// </summary>
        palladium,
        /// <summary>
        /// Values the callers name that the list above lacks.
        /// </summary>
        Phizmet,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        None = none,
        ERROR = none
    }
}
