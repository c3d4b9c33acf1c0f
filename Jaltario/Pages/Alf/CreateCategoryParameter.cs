using System.Collections.Generic;
using System.Collections.ObjectModel;
using Jaltario.Alf;

namespace Jaltario.Pages.Alf
{
    /// <summary>
    /// Параметр экрана создания/редактирования категории
    /// </summary>
    public class CreateCategoryParameter
    {
        /// <summary>
        /// Список категорий пользователя, в который добавляется созданная категория
        /// </summary>
        public ObservableCollection<AlfSegment> Categories { get; set; }

        /// <summary>
        /// Операции, в выбор категорий которых добавляется созданная категория
        /// </summary>
        public List<AlfOperation> Operations { get; set; }

        /// <summary>
        /// Редактируемая категория; null при создании
        /// </summary>
        public AlfSegment EditingCategory { get; set; }
    }
}
