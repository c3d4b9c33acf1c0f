/*
 * Wraps one rating sub-point as a bindable list item. Each setter raises a change notification
 * only when the value really differs, with strings compared ordinally. The constructor sets Id at
 * once and fetches the display text from the messenger manager on a background task, so
 * Description stays null until that lookup finishes.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Messenger;

namespace Jaltario.Pages.Messenger.ItemViewModels
{
    public class SecondLevelRatingItemViewModel : PropertyChangedBase
    {
        private int id;
        private string itemImage;
        private string description;
        private bool isSelected;

        public int Id
        {
            get { return id; }
            set
            {
                if (id == value) return;
                id = value;
                NotifyOfPropertyChange("Id");
            }
        }

        public string ItemImage
        {
            get { return itemImage; }
            set
            {
                if (string.Equals(itemImage, value, StringComparison.Ordinal)) return;
                itemImage = value;
                NotifyOfPropertyChange("ItemImage");
            }
        }

        public string Description
        {
            get { return description; }
            set
            {
                if (string.Equals(description, value, StringComparison.Ordinal)) return;
                description = value;
                NotifyOfPropertyChange("Description");
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value) return;
                isSelected = value;
                NotifyOfPropertyChange("IsSelected");
            }
        }

        public SecondLevelRatingItemViewModel(MessengerRatingSubPoint subPoint, IMessengerManager messengerManager)
        {
            this.Id = subPoint.Id;
            #region Task.Run

            // This runs on a thread-pool thread and waits there for the lookup, so the constructor
            // returns at once; the Description setter's notification later tells bound views about
            // the text.
            Task.Run(() => { this.Description = messengerManager.GetStandartMessageAsync(subPoint.Text).Result; });
            #endregion
        }
    }
}
