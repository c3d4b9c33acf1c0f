/*
 * Gives a showcase entry's title, description and icon as read-only strings.
 */
namespace Jaltario.Showcase
{
    public interface IShowcaseItem
    {
        string Title { get; }
        string Description { get; }
        string Icon { get; }
    }
}
