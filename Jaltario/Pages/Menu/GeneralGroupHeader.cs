/*
 * A bindable list entry that marks the start of a group in the general list. It carries the group
 * and the header content, and names the data template to render with, which defaults to the
 * group-header template key. Each setter ignores a value equal to the current one and raises a
 * change notification only on a real change.
 */
using System;
using Jaltario.Common;
using Jaltario.Common.Models;
using Jaltario.GeneralGroups;

namespace Jaltario.Pages.Menu
{
    public class GeneralGroupHeader : ModelBase, IGeneralListItem
    {
        private IGeneralGroup _group;
        private object _content;
        private string _templateKey = "GroupHeaderTemplate";

        /// <summary>
        /// Because this is an explicit implementation, the header type is visible only through
        /// IGeneralListItem, and it is fixed for every instance.
        /// </summary>
        GeneralListItemType IGeneralListItem.Type
        {
            get { return GeneralListItemType.GeneralGroupHeader; }
        }

        public IGeneralGroup Group
        {
            get { return _group; }
            set
            {
                if (Equals(_group, value))
                {
                    return;
                }
                _group = value;
                NotifyOfPropertyChange("Group");
            }
        }

        public object Content
        {
            get { return _content; }
            set
            {
                if (Equals(_content, value))
                {
                    return;
                }
                _content = value;
                NotifyOfPropertyChange("Content");
            }
        }

        public string TemplateKey
        {
            get { return _templateKey; }
            set
            {
                // The comparison is ordinal, so a key that differs only in letter case counts as a
                // change and is stored.
                if (String.Equals(_templateKey, value, StringComparison.Ordinal))
                {
                    return;
                }
                _templateKey = value;
                NotifyOfPropertyChange("TemplateKey");
            }
        }
    }
}
