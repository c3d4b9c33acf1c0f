namespace Jaltario.GeneralGroups
{
    /// <summary>
    /// Менеджер общей группировки.
    /// </summary>
    public interface IGeneralGroupsManager
    {
        /// <summary>
        /// Регистрация группы.
        /// </summary>
        void RegistrateGroup<TType>() where TType : IGeneralGroup;

        /// <summary>
        /// Группы, видимые пользователю.
        /// </summary>
        System.Collections.Generic.List<IGeneralGroup> GetEnabledGroups();
    }
}
