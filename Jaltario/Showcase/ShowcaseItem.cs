/*
 * Wraps content of any type as a showcase item. Title, icon and description come from the
 * content's own IShowcaseItem members, and the typed content stays available through Content.
 */
using System.Runtime.CompilerServices;

namespace Jaltario.Showcase
{
    public class ShowcaseItem<T> : IShowcaseItem
    {
        private readonly IShowcaseItem _innerContent;

        public string Description => _innerContent.Description;

        public string Icon => _innerContent.Icon;

        public string Title => _innerContent.Title;

        public T Content { get; }

        private ShowcaseItem(T content)
        {
            // The cast cannot fail here, because the constructor is private and Create, its only
            // caller, checks the type first.
            _innerContent = (IShowcaseItem) content;
            Content = content;
        }

        public static ShowcaseItem<T> Create(T temp)
        {
            // Важно! В T может приходить класс не наследующий IShowcaseItem - в таком случае вернется null
            if (temp is IShowcaseItem)
            {
                return new ShowcaseItem<T>(temp);
            }
            return null;
        }
    }
}
