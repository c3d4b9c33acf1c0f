// Generated part of Jaltario/Pages/Products/Controls/ArrestedInfoView.xaml, as the XAML compiler writes it:
// InitializeComponent builds the button the .xaml declares (the work of the XAML loader) and hooks up its event.
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages.Products.Controls
{
    partial class ArrestedInfoView : global::Windows.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            var button = new Button();
            var grid = new Grid();
            grid.Children.Add(button);
            Content = grid;

            button.Click += InfoClick;
        }
    }
}
