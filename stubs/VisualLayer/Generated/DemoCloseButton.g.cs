// Generated part of Jaltario/Components/Controls/DemoCloseButton.xaml, as the XAML compiler writes it:
// InitializeComponent builds the button the .xaml declares (the work of the XAML loader) and hooks up its event.
using Windows.UI.Xaml.Controls;

namespace Jaltario.Components.Controls
{
    partial class DemoCloseButton : global::Windows.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            var button = new Button();
            Content = button;

            button.Click += CloseDemoClick;
        }
    }
}
