using Caliburn.Micro;
using Jaltario.Core.Interfaces;

namespace Jaltario.GeneralGroups
{
    /// <summary>
    /// Группа.
    /// </summary>
    public interface IGeneralGroup : IActivate, IDeactivate, ICleanable
    {
        /// <summary>
        /// Идентификатор группы.
        /// </summary>
        string GroupId { get; }

        /// <summary>
        /// Инициализировать группу.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Вернуть заголовок группы.
        /// </summary>
        IGeneralListItem Header { get; }

        /// <summary>
        /// Вернуть содержимое группы.
        /// </summary>
        GeneralGroupCollection Items { get; }

        /// <summary>
        /// Состояние группы.
        /// </summary>
        GroupState State { get; }

        /// <summary>
        /// Видна ли группа пользователю.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Пустая ли группа.
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Приоритет.
        /// </summary>
        double PriorityValue { get; }

        /// <summary>
        /// Пометить элемент группы как просмотренный.
        /// </summary>
        void SelectItem(IGeneralListItem item);

        /// <summary>
        /// Загрузить содержимое группы.
        /// </summary>
        System.Threading.Tasks.Task Load(bool isMustUpdate = false, System.Threading.CancellationToken token = default(System.Threading.CancellationToken));
    }
}
