/*
 * Lists partner-office pushpins grouped and sorted by their distance from the user. A new Pushpins
 * list or a new UserLocation recomputes each pin's distance and rebuilds the grouped source behind
 * the list. IsOpen shows or collapses the control and blocks repainting while it is true. Clicking
 * an item raises PushpinSelected with the clicked view model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.Map;
using Jaltario.Strings;
using Windows.Devices.Geolocation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;

namespace Jaltario.Pages.Partners.Controls
{
    public sealed partial class PartnersPushpinList
    {
        public event EventHandler<PartnerOfficePushPinEventArgs> PushpinSelected;

        public List<PartnerOfficePushPinVM> Pushpins
        {
            get { return (List<PartnerOfficePushPinVM>) GetValue(PushpinsProperty); }
            set { SetValue(PushpinsProperty, value); }
        }

        public static readonly DependencyProperty PushpinsProperty =
            DependencyProperty.Register("Pushpins", typeof(List<PartnerOfficePushPinVM>), typeof(PartnersPushpinList),
                new PropertyMetadata(null, PushpinsOnPropertyChanged));

        private static void PushpinsOnPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = obj as PartnersPushpinList;
            // Repaints with the current UserLocation, which stays null until it is set.
            ctrl?.RepaintList(ctrl.UserLocation);
        }

        public Geopoint UserLocation
        {
            get { return (Geopoint) GetValue(UserLocationProperty); }
            set { SetValue(UserLocationProperty, value); }
        }

        public static readonly DependencyProperty UserLocationProperty =
            DependencyProperty.Register("UserLocation", typeof(Geopoint), typeof(PartnersPushpinList),
                new PropertyMetadata(null, OnUserLocationChangedCallback));

        private static void OnUserLocationChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = obj as PartnersPushpinList;
            // Passes the new value straight from the event arguments, which is the same value the
            // UserLocation property now holds.
            ctrl?.RepaintList(e.NewValue as Geopoint);
        }

        public bool IsOpen
        {
            get { return (bool) GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(PartnersPushpinList),
                new PropertyMetadata(false, OnIsOpenPropertyChangedCallback));

        private static void OnIsOpenPropertyChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var us = obj as PartnersPushpinList;
            if (us != null)
                us.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;
        }


        public PartnersPushpinList()
        {
            this.InitializeComponent();
        }

        public void RepaintList(Geopoint loc)
        {
            // Changes that arrive while IsOpen is true are not applied. Setting IsOpen back to
            // false does not repaint by itself; the next Pushpins or UserLocation change does.
            if (IsOpen)
                return;
            if (Pushpins == null)
                return;
            // Distances are written into the view models before grouping, because both the sort
            // and the grouping read DistanceInt.
            foreach (var pin in Pushpins)
            {
                pin.CalculateDistance(loc);
            }
            // Upper bounds are in ascending order, and each pin joins the first group whose bound
            // is at least its DistanceInt. For example, 300 goes to the first group, 750 to the
            // second, and 5000 to the third. The final int.MaxValue bound matches every remaining
            // value, so First always finds a group.
            var groups = new[]
            {
                new
                {
                    // Sorting comes before grouping, so groups appear in order of their nearest
                    // pin and each group's items stay in ascending distance.
                    Name = LocalizeStrings.Get("рядом"),
                    Distance = 300
                },
                new
                {
                    Name = LocalizeStrings.Get("не далее 1 км"),
                    Distance = 1000
                },
                new
                {
                    Name = LocalizeStrings.Get("не далее 10 км"),
                    Distance = 10000
                },
                new
                {
                    Name = LocalizeStrings.Get("другие"),
                    Distance = 1000000000
                },
                new
                {
                    Name = "",
                    Distance = int.MaxValue
                }
            };

            //sort list by increazing distance
            PushpinsListSource.Source = from x in Pushpins
                                        orderby x.DistanceInt
                                        group x by groups.First(z => x.DistanceInt <= z.Distance);
        }

        private void ListOnItemClick(object sender, ItemClickEventArgs e)
        {
            var pp = e.ClickedItem as PartnerOfficePushPinVM;
            // Clicked items that are not PartnerOfficePushPinVM raise no event.
            if (pp != null)
                PushpinSelected.SafeRaise(this, new PartnerOfficePushPinEventArgs(pp));
        }
    }
}
