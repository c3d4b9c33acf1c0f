/*
 * Keeps an ObjType flags value in sync both ways with three toggle switches for Atm, Branch and
 * Ipk. A change to Setting rewrites the switches, and a toggle by the user rebuilds Setting from
 * all three. The _ignorChange guard stops the switch writes that Setting causes from feeding back
 * into Setting.
 */
using Jaltario.Map;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages.Map.Controls
{
    public sealed partial class MapFilter
    {
        public MapFilter()
        {
            this.InitializeComponent();
        }

        public ObjType Setting
        {
            get { return (ObjType) GetValue(SettingProperty); }
            set { SetValue(SettingProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Setting. This enables animation, styling, binding, etc...

        public static readonly DependencyProperty SettingProperty =
            DependencyProperty.Register("Setting", typeof (ObjType), typeof (MapFilter),
                new PropertyMetadata((ObjType.All), OnSettingChanged));

        /// <summary>
        /// True only while OnSettingChanged writes the switches, so FilterChanged ignores the
        /// toggle events that those writes raise.
        /// </summary>
        private bool _ignorChange;


        private static void OnSettingChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            ((MapFilter) d).OnSettingChanged((ObjType) eventArgs.NewValue);
        }

        private void OnSettingChanged(ObjType newValue)
        {
            // Raised before the writes because each IsChecked write can call FilterChanged.
            // Without the guard, Setting would be rebuilt from half-updated switches, for example
            // with Atm new but Branch still old.
            _ignorChange = true;
            swAtm.IsChecked = newValue.HasFlag(ObjType.Atm);
            swBrn.IsChecked = newValue.HasFlag(ObjType.Branch);
            swIpk.IsChecked = newValue.HasFlag(ObjType.Ipk);
            _ignorChange = false;
        }

        private void FilterChanged(object sender, RoutedEventArgs e)
        {
            if (_ignorChange)
                return;

            // Starts from None and ORs in each checked switch. For example, Atm and Ipk checked
            // gives Atm|Ipk. A null IsChecked counts as unchecked, and flags other than these
            // three are dropped.
            var sets = ObjType.None;
            if (swAtm.IsChecked == true)
                sets |= ObjType.Atm;
            if (swBrn.IsChecked == true)
                sets |= ObjType.Branch;
            if (swIpk.IsChecked == true)
                sets |= ObjType.Ipk;

            Setting = sets;
        }
    }
}
