using System.Threading;
using System.Threading.Tasks;
using Jaltario.GeneralGroups;

namespace Jaltario.Pages.Menu
{
    /// <summary>
    /// Group that is itself its only list item, so Items holds the group object instead of separate
    /// children.
    /// </summary>
    public abstract class SingleElementGroup : GeneralGroupBase, IGeneralListItem
    {
        GeneralListItemType IGeneralListItem.Type
        {
            get { return GeneralListItemType.Item; }
        }

        IGeneralGroup IGeneralListItem.Group
        {
            get { return this; }
        }

        /// <summary>
        ///     Записывает в содержимое элемента / группы
        /// </summary>
        protected abstract Task<bool> LoadInternal(bool isMustUpdate, CancellationToken token);

        /// <summary>
        ///     Загружает данные в группу независимо от состояния.
        ///     Реализация должна вернуть true, если загрузка данных прошла успешно.
        /// </summary>
        public sealed async override Task<bool> LoadIgnoreState(bool isMustUpdate = false, CancellationToken token = new CancellationToken())
        {
            // No lock or IsLoading check here, so concurrent calls each run LoadInternal.
            var isLoaded = await LoadInternal(isMustUpdate, token);
            // A cancelled or failed load returns false and leaves the saved priority value as it
            // was.
            if (token.IsCancellationRequested || !isLoaded)
            {
                return false;
            }
            UpdateSavedPriorityValue();

            return true;
        }

        /// <summary>
        ///     Ключ ресурса, являющегося шаблоном данных
        /// </summary>
        public abstract string TemplateKey { get; }

        /// <summary>
        /// <para>Содержимое группы как элемента списка.</para>
        /// <para>Если ресурс группы является шаблоном данных, то содержимое группы должно быть экземпляром наследника ModelBase и должно быть записано в эту группу внутри LoadInternal </para>
        /// </summary>
        public virtual object Content
        {
            // By default the group is its own content; an override must return a ModelBase filled
            // in LoadInternal when the template binds to data.
            get { return this; }
        }

        protected override void SelectItemInternal(object item)
        {
        }

        protected override void OnStateChanged(GroupState oldValue, GroupState newValue)
        {
            // Every state except collapsed on the page shows the group; switching between visible
            // states adds this again without clearing first.
            if (newValue != GroupState.CollapsedOnPage)
            {
                Items.Add(this);
            }
            else
            {
                Items.Clear();
            }
        }
    }
}
