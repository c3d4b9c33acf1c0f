/*
 * A plain list entry whose type, group, content and template key are all set by the caller.
 */
using Jaltario.GeneralGroups;

namespace Jaltario.Pages.Menu
{
    public class SimpleGeneralListItem : IGeneralListItem
    {
        public GeneralListItemType Type { get; set; }
        public IGeneralGroup Group { get; set; }
        public object Content { get; set; }
        public string TemplateKey { get; set; }
    }
}
