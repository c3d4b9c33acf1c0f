// Generated part of Jaltario/Pages/Map/Controls/MapFilter.xaml, as the XAML compiler writes it:
// InitializeComponent builds the elements the .xaml declares (the work of the XAML loader), sets the x:Name fields
// and hooks up the events it names.
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages.Map.Controls
{
    partial class MapFilter : global::Windows.UI.Xaml.Controls.UserControl
    {
        private CheckBox swAtm;
        private CheckBox swIpk;
        private CheckBox swBrn;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            swAtm = new CheckBox();
            swIpk = new CheckBox();
            swBrn = new CheckBox();
            var panel = new StackPanel();
            panel.Children.Add(swAtm);
            panel.Children.Add(swIpk);
            panel.Children.Add(swBrn);
            Content = panel;

            RegisterName("swAtm", swAtm);
            RegisterName("swIpk", swIpk);
            RegisterName("swBrn", swBrn);

            foreach (var checkBox in new[] { swAtm, swIpk, swBrn })
            {
                checkBox.Checked += FilterChanged;
                checkBox.Unchecked += FilterChanged;
            }
        }
    }
}
