/*
 * Observable list of showcase items tagged with a ShowcaseType key, usable wherever an IGrouping
 * is expected. Changing the key raises change notifications for both Key and Label, because Label
 * is derived from the key. Only BankService has a localized label; every other key gives an empty
 * string.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Jaltario.Common.Utils;

namespace Jaltario.Showcase
{
    public class ShowcaseGroup : ObservableCollection<IShowcaseItem>, IGrouping<ShowcaseType, IShowcaseItem>
    {
        private ShowcaseType _key;

        public ShowcaseType Key
        {
            get => _key;
            set
            {
                // Setting the same value returns early, so no notifications fire.
                if (_key == value)
                {
                    return;
                }

                _key = value;

                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Label)));
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Key)));
            }
        }

        public string Label
        {
            get
            {
                switch (Key)
                {
                    case ShowcaseType.BankService:
                        return LocalizeStrings.Get("Банковские сервисы");

                    default:
                        return string.Empty;
                }
            }
        }
    }
}
