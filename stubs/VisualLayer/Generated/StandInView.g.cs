// Generated part of Jaltario/Components/Controls/Dialogs/StandInView.xaml, as the XAML compiler writes it:
// InitializeComponent builds the elements the .xaml declares (the work of the XAML loader) and hooks up the events
// it names.
namespace Jaltario.Components.Controls.Dialogs
{
    partial class StandInView : global::Windows.UI.Xaml.Controls.Page
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            var button = new global::Windows.UI.Xaml.Controls.Button
            {
                HorizontalAlignment = global::Windows.UI.Xaml.HorizontalAlignment.Center,
                VerticalAlignment = global::Windows.UI.Xaml.VerticalAlignment.Center
            };
            var grid = new global::Windows.UI.Xaml.Controls.Grid();
            grid.Children.Add(button);
            Content = grid;

            button.Click += HideClick;
        }
    }
}
