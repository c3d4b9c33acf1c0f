namespace Jaltario.GeneralGroups
{
    /// <summary>
    /// Настройки.
    /// </summary>
    public interface IGeneralGroupsSettings
    {
        /// <summary>
        /// Взять состояние группы.
        /// </summary>
        GroupState GetGroupState(IGeneralGroup group, GroupState defaultValue);

        /// <summary>
        /// Записать состояние группы.
        /// </summary>
        void SetGroupState(IGeneralGroup group, GroupState value);

        /// <summary>
        /// Взять настройку видимости группы пользователем.
        /// </summary>
        bool GetUserVisibility(IGeneralGroup group, bool defaultValue);

        /// <summary>
        /// Записать настройку видимости группы пользователем.
        /// </summary>
        void SetUserVisibility(IGeneralGroup group, bool value);

        /// <summary>
        /// Взять пустую ли группу.
        /// </summary>
        bool GetGroupIsEmpty(IGeneralGroup group, bool defaultValue);

        /// <summary>
        /// Записать пустую ли группа.
        /// </summary>
        void SetGroupIsEmpty(IGeneralGroup group, bool value);

        /// <summary>
        /// Взять приоритет.
        /// </summary>
        double GetPriorityValue(IGeneralGroup group, double defaultValue);

        /// <summary>
        /// Записать приоритет.
        /// </summary>
        void SetPriorityValue(IGeneralGroup group, double value);
    }
}
