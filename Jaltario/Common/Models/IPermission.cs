namespace Jaltario.Common.Models
{
    /// <summary>
    /// Разрешение.
    /// </summary>
    public interface IPermission
    {
        /// <summary>
        /// Ключ.
        /// </summary>
        string Key { get; set; }

        /// <summary>
        /// Получить значение.
        /// </summary>
        PermissionValue GetPermissionValue();
    }
}
