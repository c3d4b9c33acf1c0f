/*
 * A map panel that shows either a list or a detail card for the pushpin in PushPin, and shows the
 * distance from UserLocation. Setting PushPin picks a layout by how many objects the pin holds.
 * The chosen DetailInfoClick overload fills that layout, records the pin's coordinate and calls
 * Repaint with the cached location. UserLocation changes also go through Repaint, so the distance
 * appears whichever of the two properties is set last. Button and list clicks are passed on as
 * events carrying a pin.
 */
using System;
using System.Linq;
using Windows.Devices.Geolocation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Jaltario.Map;
using Windows.ApplicationModel.Calls;
using Windows.UI;
using Windows.UI.Xaml.Media;
using Jaltario.Core;

namespace Jaltario.Pages.Map.Controls
{
    public partial class DetailInfo
    {
        public event EventHandler<CashpointSelectedEventArgs> ShowOnMap;
        public event EventHandler<CashpointSelectedEventArgs> PushpinSelected;
        public event EventHandler<CashpointSelectedEventArgs> OfficeSelected;

        /// <summary>
        /// Its change callback runs the layout choice; a null value hides both grids.
        /// </summary>
        public static readonly DependencyProperty PushPinProperty = DependencyProperty.Register("PushPin", typeof(MapPushPin),
            typeof(DetailInfo), new PropertyMetadata(null, PushPinChangedCallback));

        public MapPushPin PushPin
        {
            get
            {
                return (MapPushPin) GetValue(PushPinProperty);
            }
            set
            {
                SetValue(PushPinProperty, value);
            }
        }


        private static void PushPinChangedCallback(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            var control = obj as DetailInfo;
            if (control == null) return;
            control.OnPushPinChanged(e.NewValue as MapPushPin);
        }

        public static readonly DependencyProperty UserLocationProperty = DependencyProperty.Register("UserLocation", typeof(Geopoint),
          typeof(DetailInfo), new PropertyMetadata(null, OnUserLocationChangedCallback));

        public Geopoint UserLocation
        {
            get
            {
                return (Geopoint)GetValue(UserLocationProperty);
            }
            set
            {
                SetValue(UserLocationProperty, value);
            }
        }

        private static void OnUserLocationChangedCallback(DependencyObject obj,
            DependencyPropertyChangedEventArgs e)
        {
            var control = obj as DetailInfo;
            if (control == null) return;
            control.Repaint(e.NewValue as Geopoint);
        }
        /// <summary>
        /// There is no change callback, so this value is read only when a single-object pin is laid
        /// out; changing it later leaves the visual state alone until the next pin change.
        /// </summary>
        public static readonly DependencyProperty IsFullModeProperty =
            DependencyProperty.Register("IsFullMode", typeof(bool), typeof(DetailInfo), null);

        public bool IsFullMode
        {
            get
            {
                return (bool)GetValue(IsFullModeProperty);
            }
            set
            {
                SetValue(IsFullModeProperty, value);
            }
        }

        /// <summary>
        /// Like IsFullMode, this has no callback and takes effect only on the next single-object
        /// layout.
        /// </summary>
        public static readonly DependencyProperty IsChooseOfficeModeProperty =
            DependencyProperty.Register("IsChooseOfficeMode", typeof(bool), typeof(DetailInfo), null);

        public bool IsChooseOfficeMode
        {
            get
            {
                return (bool)GetValue(IsChooseOfficeModeProperty);
            }
            set
            {
                SetValue(IsChooseOfficeModeProperty, value);
            }
        }

        public DetailInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The location is cached before the null checks so that a later DetailInfoClick can reuse
        /// it. Distance is written only once a location, a recorded pin coordinate and a PushPin
        /// all exist. Both the detail and list distance fields are filled whichever grid is
        /// visible, and each panel is hidden when DistanceInt is zero or less.
        /// </summary>
        public void Repaint(Geopoint loc)
        {
            _location = loc;
            if (loc == null) return;
            if (_pinCoordinate == null)
                return;
            if (PushPin == null)
                return;
            PushPin.CalculateDistance(loc);
            TextDistance.Text = PushPin.Distance;
            PanelDistance.Visibility = PushPin.DistanceInt > 0
                ? Visibility.Visible
                : Visibility.Collapsed;

            ListTextDistance.Text = PushPin.Distance;
            ListPanelDistance.Visibility = PushPin.DistanceInt > 0
                ? Visibility.Visible
                : Visibility.Collapsed;
           
        }

        private Geopoint _location;
        /// <summary>
        /// Stays null until a DetailInfoClick overload runs, and Repaint waits on it.
        /// </summary>
        private Geopoint _pinCoordinate;

        private void OnPushPinChanged(MapPushPin pushpin)
        {
            if (pushpin == null)
            {
                ListGrid.Visibility = Visibility.Collapsed;
                DetailsGrid.Visibility = Visibility.Collapsed;
                return;
            }
            // A pin holding several objects gets the list layout; otherwise its first object gets
            // the detail card.
            if (pushpin.ObjectsList.Count > 1)
            {
                //List
                DetailInfoClick(pushpin);
            }
            else
            {
                DetailInfoClick(pushpin.ObjectsList.First());
            }
        }

        private void DetailInfoClick(Jaltario.Map.Cashmachine tmp)
        {
            ListGrid.Visibility = Visibility.Collapsed;
            DetailsGrid.Visibility=Visibility.Visible;
            // The full-mode state applies only here; the list layout always uses the standard
            // state.
            VisualStateManager.GoToState(this, IsFullMode ? "FullModeState" : "StandartState", true);
            BtnChooseOffice.Visibility = IsChooseOfficeMode ? Visibility.Visible : Visibility.Collapsed;
            _pinCoordinate = PushPin.Location;
            var point = tmp;
            TextName.Text = point.TypeString;
            TextAddress.Text = point.Address ?? "";
            if (point.State != null)
            {
                PanelState.Visibility = Visibility.Visible;
                TextState.Text = point.State.Message;
                // OpCode 1 is shown in opaque green; any other code is black at alpha 153 of 255.
                TextState.Foreground = point.State.OpCode == 1
                    ? new SolidColorBrush(Color.FromArgb(255, 53, 171, 28))
                    : new SolidColorBrush(Color.FromArgb(153, 0, 0, 0));
            }
            else
                PanelState.Visibility = Visibility.Collapsed;

            // Branches never show an access mode, even when one is set.
            if (!string.IsNullOrEmpty(point.AccessMode) && point.ObjType != ObjType.Branch)
            {
                PanelAccess.Visibility = Visibility.Visible;
                TextAccess.Text = point.AccessMode;
            }
            else
            {
                PanelAccess.Visibility = Visibility.Collapsed;
            }
            if (!string.IsNullOrEmpty(point.WorkingTime))
            {
                // This writes to the object itself. Trim removes the leading newline added on an
                // earlier display, so showing the same object again still gives a single newline.
                // For example, "Mon-Fri 9-18, Sat 10-15" is shown as "\nMon-Fri 9-18,\nSat 10-15".
                if (point.WorkingTime.Contains(","))
                {
                    point.WorkingTime = "\n" + point.WorkingTime.Trim();
                }
                TextTime.Text = point.WorkingTime.Replace(", ", ",\n");
                WorkTime.Visibility = Visibility.Visible;
            }
            else
                WorkTime.Visibility = Visibility.Collapsed;

            if (!string.IsNullOrEmpty(point.Phone))
            {
                PanelPhone.Visibility = Visibility.Visible;
                // The "8" prefix becomes part of the number that HyperlinkPhoneOnClick dials.
                TextPhone.Content = "8" + point.Phone;
            }
            else
                PanelPhone.Visibility = Visibility.Collapsed;

            // Fills in the distance at once if a user location arrived before this pin.
            Repaint(_location);
        }

        private void DetailInfoClick(MapPushPin pushPin)
        {
            DetailsGrid.Visibility=Visibility.Collapsed;
            ListGrid.Visibility = Visibility.Visible;
            VisualStateManager.GoToState(this, "StandartState", true);
            _pinCoordinate = pushPin.Location;
            // The list header uses only the first object's address, in upper case.
            ListTextAddress.Text = (pushPin.ObjectsList.First().Address ?? "").ToUpper();
            // Each object is wrapped in its own MapPushPin at its own coordinate, so a clicked
            // list item can be raised as a pin.
            LbCashpoints.ItemsSource = pushPin.ObjectsList.Select(x => new MapPushPin(x.Coordinate.Latitude, x.Coordinate.Longitude, x));

            Repaint(_location);
        }

        private void HyperlinkPhoneOnClick(object sender, RoutedEventArgs e)
        {
            // Dials the button's text, which is the phone number with the "8" prefix.
            PhoneCallManager.ShowPhoneCallUI(((HyperlinkButton)sender).Content.ToString(), "Demo Bank");
        }

        private void BtnShowOnMapOnClick(object sender, RoutedEventArgs e)
        {
            // Drops back from the full-mode state before handing the pin to the map.
            VisualStateManager.GoToState(this, "StandartState", true);
            ShowOnMap.SafeRaise(this, new CashpointSelectedEventArgs(PushPin));
        }

        private void ListOnItemClick(object sender, ItemClickEventArgs e)
        {
            // The clicked item is one of the pins built for LbCashpoints in the list overload.
            PushpinSelected.SafeRaise(this, new CashpointSelectedEventArgs(e.ClickedItem as MapPushPin));
        }

        private void BtnChooseOfficeOnClick(object sender, RoutedEventArgs e)
        {
            // Raises the whole current PushPin, not a single object from it.
            OfficeSelected.SafeRaise(this, new CashpointSelectedEventArgs(PushPin));
        }
    }
}
