// Generated part of the page Jaltario/Pages/Menu/Controls/BannerInfoView.xaml.cs, as the XAML compiler writes
// it. Its .xaml is not in the first commit; the code names no element or event, so InitializeComponent loads an
// empty page.
namespace Jaltario.Pages.Menu.Controls
{
    partial class BannerInfoView : global::Windows.UI.Xaml.Controls.Page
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
