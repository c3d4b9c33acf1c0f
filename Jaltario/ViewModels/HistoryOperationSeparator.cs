/*
 * Provides the date header row for the history list: it holds a DateTimeHolder and shows it as
 * lowercase day-month-year text, notifying Text along with Date when a different date is set.
 */
using Jaltario.Common.Models;
using Jaltario.Core;

namespace Jaltario.ViewModels
{
    public class HistoryOperationSeparator : ModelBase, IHistoryListItem
    {
        private DateTimeHolder _date;

        public DateTimeHolder Date
        {
            get { return _date; }
            set
            {
                if (Equals(_date, value))
                    return;
                _date = value;
                NotifyOfPropertyChange(nameof(Text));
                NotifyOfPropertyChange(nameof(Date));
            }
        }

        public string Text => Date?.Value.ToString("dd MMMM yyyy").ToLower();
    }
}
