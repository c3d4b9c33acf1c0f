/*
 * Drop-down list field whose options are rebuilt from server value items, each wrapped in a view
 * model that also carries the item's title for display.
 */
using System;
using Jaltario.Core.Logic;

namespace Jaltario.Payments.ViewModels
{
    public class ListValueItemViewModel : ValueItemViewModel
    {
        private string title;

        public string Title
        {
            get { return title; }
            set
            {
                if (string.Equals(title, value, StringComparison.Ordinal)) return;
                title = value;
                NotifyOfPropertyChange(() => Title);
            }
        }

        public ListValueItemViewModel()
        {
        }

        public ListValueItemViewModel(ValueItem item)
            : base(item)
        {
            // The title is copied once at construction, so later changes to the source item do not
            // reach it.
            Title = item.Title;
        }
    }

    public class FieldList : FieldMultiValue<ListValueItemViewModel>
    {

        protected override void SetConvertedAvailableValues(ValueItem[] values)
        {
            // Clearing first makes repeated calls replace the options instead of appending
            // duplicates.
            AvailableValues.Clear();
            foreach (var obj in values)
            {
                AvailableValues.Add(new ListValueItemViewModel(obj));
            }
        }
    }
}
