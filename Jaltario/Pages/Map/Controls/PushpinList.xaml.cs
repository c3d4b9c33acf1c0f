/*
 * Shows map pushpins as a list grouped into distance bands around the user's location. Setting
 * Pushpins or changing UserLocation recomputes each pin's distance and rebuilds the grouped
 * source. While IsOpen is true, only a Pushpins change forces a rebuild, so location updates don't
 * reshuffle a list the user is viewing. Clicking an item raises PushpinSelected with that pin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Devices.Geolocation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Map;

namespace Jaltario.Pages.Map.Controls
{
    public sealed partial class PushpinList
    {
        public static readonly DependencyProperty PushpinsProperty = DependencyProperty.Register("Pushpins", typeof(List<MapPushPin>), typeof(PushpinList), new PropertyMetadata(null, PushpinsOnPropertyChanged));
        public List<MapPushPin> Pushpins
        {
            get { return (List<MapPushPin>)GetValue(PushpinsProperty); }
            set { SetValue(PushpinsProperty, value); }
        }

        private static void PushpinsOnPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var cmap = obj as PushpinList;
            if (cmap != null)
            {
                // Passes true so a new pin collection is shown even while the list is open.
                cmap.RepaintList(cmap.UserLocation, true);
            }
        }

        public static readonly DependencyProperty UserLocationProperty = DependencyProperty.Register("UserLocation", typeof(Geopoint), typeof(PushpinList), new PropertyMetadata(null, OnUserLocationChangedCallback));
        public Geopoint UserLocation
        {
            get { return (Geopoint)GetValue(UserLocationProperty); }
            set { SetValue(UserLocationProperty, value); }
        }

        private static void OnUserLocationChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var target = obj as PushpinList;
            // Passes false, so location changes are ignored while the list is open.
            target?.RepaintList(e.NewValue as Geopoint, false);
        }

        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(PushpinList), new PropertyMetadata(false, OnIsOpenPropertyChangedCallback));
        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }
        private static void OnIsOpenPropertyChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var target = obj as PushpinList;
            if (target != null)
            {
                target.Visibility = (bool) e.NewValue ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public event EventHandler<CashpointSelectedEventArgs> PushpinSelected;

        public PushpinList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// isMustUpdate overrides the open-list guard; loc may be null and is handed to each pin as
        /// is.
        /// </summary>
        public void RepaintList(Geopoint loc, bool isMustUpdate)
        {
            if (IsOpen && !isMustUpdate)
            {
                return;
            }

            if (Pushpins == null)
            {
                return;
            }

            foreach (var pin in Pushpins)
            {
                // Distances must be refreshed before ordering and grouping, which read
                // DistanceInt.
                pin.CalculateDistance(loc);
            }

            // Bands are checked in order and a pin takes the first whose Distance is at least its
            // own, e.g. 750 falls in the 1000 band; the unnamed int.MaxValue band takes pins
            // beyond the "other" limit.
            var groups = new[]
            {
                new { Name = LocalizeStrings.Get("рядом"), Distance = 300 },
                new { Name = LocalizeStrings.Get("не далее 1 км"), Distance = 1000 },
                new { Name = LocalizeStrings.Get("не далее 10 км"), Distance = 10000 },
                new { Name = LocalizeStrings.Get("другие"), Distance = 1000000000 },
                new { Name = "", Distance = int.MaxValue },
            };

            // Sorting first makes groups appear nearest band first, with pins inside each band
            // also nearest first.
            PushpinsListSource.Source = Pushpins.OrderBy(x => x.DistanceInt).GroupBy(y => groups.First(z => y.DistanceInt <= z.Distance));
        }

        private void ListOnItemClick(object sender, ItemClickEventArgs e)
        {
            // A clicked item that isn't a MapPushPin is passed on as null.
            PushpinSelected.SafeRaise(this, new CashpointSelectedEventArgs(e.ClickedItem as MapPushPin));
        }
    }
}
