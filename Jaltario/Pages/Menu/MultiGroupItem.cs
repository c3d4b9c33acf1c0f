/*
 * A plain list entry that always reports the multi-group item type and carries a group, content,
 * template key and priority; it raises no change notifications.
 */
using Jaltario.GeneralGroups;

namespace Jaltario.Pages.Menu
{
    public class MultiGroupItem : IGeneralListItem
    {
        public GeneralListItemType Type
        {
            get { return GeneralListItemType.MultiGroupItem; }
        }

        public IGeneralGroup Group { get; set; }

        public object Content { get; set; }

        public string TemplateKey { get; set; }

        public double PriorityValue { get; set; }
    }
}
