namespace Jaltario.Pages.Partners.Controls {
    using System;
    using System.Diagnostics;
    using System.Linq;
    using Windows.Foundation;
    using Windows.Foundation.Collections;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Controls.Primitives;
    using Windows.UI.Xaml.Data;
    using Windows.UI.Xaml.Documents;
    using Windows.UI.Xaml.Input;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Media.Animation;
    using Windows.UI.Xaml.Navigation;
    using Windows.Devices.Geolocation;
    
    
    public class PartnerDetailInfo : Windows.UI.Xaml.Controls.UserControl, Windows.UI.Xaml.Markup.IComponentConnector {
        
        private Windows.UI.Xaml.DataTemplate PushPinShortListItemDataTemplate;
        private Windows.UI.Xaml.Controls.Grid ListGrid;
        private Windows.UI.Xaml.Controls.Grid DetailsGrid;
        private Windows.UI.Xaml.Controls.TextBlock TextName;
        private Windows.UI.Xaml.Controls.TextBlock TextAddress;
        private Windows.UI.Xaml.Controls.StackPanel PanelDistance;
        private Windows.UI.Xaml.Controls.TextBlock TextInfo;
        private Windows.UI.Xaml.Controls.TextBlock TextDistance;
        private Windows.UI.Xaml.Controls.TextBlock ListTextAddress;
        private Windows.UI.Xaml.Controls.ListView LbCashpoints;
        private Windows.UI.Xaml.VisualStateGroup DetailsStates;
        private Windows.UI.Xaml.VisualState StandartState;
        private Windows.UI.Xaml.VisualState FullModeState;
        private bool _contentLoaded;
        
        public static readonly Windows.UI.Xaml.DependencyProperty UserPositionProperty = Windows.UI.Xaml.DependencyProperty.Register("UserPosition", typeof(Geopoint), typeof(PartnerDetailInfo), new PropertyMetadata(null, OnUserLocationChangedCallback));
        
        public Windows.Devices.Geolocation.Geopoint UserPosition {
            get {
                return ((Windows.Devices.Geolocation.Geopoint)(this.GetValue(UserPositionProperty)));
            }
            set {
                this.SetValue(UserPositionProperty, value);
            }
        }
        
        private static void OnUserLocationChangedCallback(Windows.UI.Xaml.DependencyObject obj, Windows.UI.Xaml.DependencyPropertyChangedEventArgs e) {
            var control = obj as Jaltario.Pages.Partners.Controls.PartnerDetailInfo;
            control?.Repaint(e.NewValue as Geopoint);
        }

        public static readonly Windows.UI.Xaml.DependencyProperty PushPinProperty = Windows.UI.Xaml.DependencyProperty.Register("PushPin", typeof(Jaltario.Map.PartnerOfficePushPinVM), typeof(PartnerDetailInfo), new PropertyMetadata(null, PushPinChangedCallback));

        public Jaltario.Map.PartnerOfficePushPinVM PushPin {
            get {
                return ((Jaltario.Map.PartnerOfficePushPinVM)(this.GetValue(PushPinProperty)));
            }
            set {
                this.SetValue(PushPinProperty, value);
            }
        }
        
        private static void PushPinChangedCallback(Windows.UI.Xaml.DependencyObject obj, Windows.UI.Xaml.DependencyPropertyChangedEventArgs e) {
            var control = obj as Jaltario.Pages.Partners.Controls.PartnerDetailInfo;
            control?.OnPushPinChanged(e.NewValue as Jaltario.Map.PartnerOfficePushPinVM);
        }

        public PartnerDetailInfo()
        {
            this.InitializeComponent();
        }
        private Geopoint _location;
        private Geopoint _pinCoordinate;
        
        public void Repaint(Geopoint loc) {
            this._location = loc;
			
            if (loc?.Position == null) {
                return;
            }

            if (_pinCoordinate == null) {
                return;
            }

            if (PushPin == null) {
                return;
            }

            PushPin.CalculateDistance(loc);
            this.TextDistance.Text = this.PushPin.Distance;
            this.PanelDistance.Visibility = this.PushPin.DistanceInt > 0 ? Windows.UI.Xaml.Visibility.Visible : Windows.UI.Xaml.Visibility.Collapsed;
        }
        
        private void OnPushPinChanged(Jaltario.Map.PartnerOfficePushPinVM pushpin) {
            if (pushpin == null) {
                this.ListGrid.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                this.DetailsGrid.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                return;
            }
            
            if(pushpin.ObjectsList.Count > 1){
                DetailInfoClick(pushpin);
                return;
            }
            
            this.DetailInfoClick(pushpin.ObjectsList.First());
        }

        private void DetailInfoClick(Jaltario.Map.PartnerOffice tmp)
		{
			this.ListGrid.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
            this.DetailsGrid.Visibility = Windows.UI.Xaml.Visibility.Visible;
			this._pinCoordinate = PushPin.Location;

			Jaltario.Map.PartnerOffice officePointTag = tmp;

			this.TextName.Text = officePointTag.PartnerName.ToUpper();
            this.TextAddress.Text = officePointTag.FullAddress.TrimEnd(',');
            this.TextInfo.Text = officePointTag.Discounts.FirstOrDefault()?.DiscountString ?? string.Empty;
			this.Repaint(this._location);
		}

        private void DetailInfoClick(Jaltario.Map.PartnerOfficePushPinVM pushPin){
            this.DetailsGrid.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
            this.ListGrid.Visibility = Windows.UI.Xaml.Visibility.Visible;
			this._pinCoordinate = pushPin.Location;
            this.ListTextAddress.Text = pushPin.ObjectsList.First().FullAddress.ToUpper().TrimEnd();
            this.LbCashpoints.ItemsSource = pushPin.ObjectsList.Select(x => new Jaltario.Map.PartnerOfficePushPinVM(x.Latitude, x.Longitude, x));

            this.Repaint(this._location);
        }

        private void LbCashpoints_ItemClick(object sender, ItemClickEventArgs e) {
            var tmp = e.ClickedItem as Jaltario.Map.PartnerOfficePushPinVM;
            if (tmp != null) {
                this.DetailInfoClick(tmp.ObjectsList.First());
                this.ListGrid.Visibility = Windows.UI.Xaml.Visibility.Visible;
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///Pages/Partners/Controls/PartnerDetailInfo.xaml"), global::Windows.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Application);
            this.PushPinShortListItemDataTemplate = ((Windows.UI.Xaml.DataTemplate)(this.FindName("PushPinShortListItemDataTemplate")));
            this.ListGrid = ((Windows.UI.Xaml.Controls.Grid)(this.FindName("ListGrid")));
            this.DetailsGrid = ((Windows.UI.Xaml.Controls.Grid)(this.FindName("DetailsGrid")));
            this.TextName = ((Windows.UI.Xaml.Controls.TextBlock)(this.FindName("TextName")));
            this.TextAddress = ((Windows.UI.Xaml.Controls.TextBlock)(this.FindName("TextAddress")));
            this.PanelDistance = ((Windows.UI.Xaml.Controls.StackPanel)(this.FindName("PanelDistance")));
            this.TextInfo = ((Windows.UI.Xaml.Controls.TextBlock)(this.FindName("TextInfo")));
            this.TextDistance = ((Windows.UI.Xaml.Controls.TextBlock)(this.FindName("TextDistance")));
            this.ListTextAddress = ((Windows.UI.Xaml.Controls.TextBlock)(this.FindName("ListTextAddress")));
            this.LbCashpoints = ((Windows.UI.Xaml.Controls.ListView)(this.FindName("LbCashpoints")));
            this.DetailsStates = ((Windows.UI.Xaml.VisualStateGroup)(this.FindName("DetailsStates")));
            this.StandartState = ((Windows.UI.Xaml.VisualState)(this.FindName("StandartState")));
            this.FullModeState = ((Windows.UI.Xaml.VisualState)(this.FindName("FullModeState")));
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
                ((Windows.UI.Xaml.Controls.ListViewBase)(target)).ItemClick += this.LbCashpoints_ItemClick;
                break;
            }
            this._contentLoaded = true;
        }
    }
}
