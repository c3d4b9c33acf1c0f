// Generated part of Jaltario/Pages/Menu/DemoView.xaml, as the XAML compiler writes it: the .xaml declares an empty page, so
// InitializeComponent loads nothing.
namespace Jaltario.Pages.Menu
{
    partial class DemoView : global::Windows.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;
        }
    }
}
