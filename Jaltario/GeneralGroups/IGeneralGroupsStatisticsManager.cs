namespace Jaltario.GeneralGroups
{
    /// <summary>
    /// Менеджер статистики по общей группировке.
    /// </summary>
    public interface IGeneralGroupsStatisticsManager
    {
        /// <summary>
        /// Сохранить действие.
        /// </summary>
        void SaveAction(GeneralGroupsStatisticActionType type);

        /// <summary>
        /// Сохранить действие.
        /// </summary>
        void SaveAction(GeneralGroupsStatisticActionType type, IStatisticItem item);

        /// <summary>
        /// Сохранить действие.
        /// </summary>
        void SaveAction(GeneralGroupsStatisticActionType type, IPersonalizedGroup item);

        /// <summary>
        /// Посчитать приоритет группы.
        /// </summary>
        double CalculateGroupPriority(IPersonalizedGroup group);

        /// <summary>
        /// Посчитать приоритет элемента.
        /// </summary>
        double CalculateItemPriority(IStatisticItem item);

        /// <summary>
        /// Начать новую сессию сбора статистики.
        /// </summary>
        System.Threading.Tasks.Task NewSession();
    }
}
