// Generated part of Jaltario/Components/Controls/CalculatorInputPane.xaml, as the XAML compiler writes it:
// InitializeComponent builds the keys the .xaml declares (the work of the XAML loader) and hooks up the events it
// names.
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Components.Controls
{
    partial class CalculatorInputPane : global::Windows.UI.Xaml.Controls.UserControl
    {
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            Height = 256;
            var grid = new Grid();
            foreach (var key in new[]
            {
                (0, 0, "7", "Num"), (0, 1, "8", "Num"), (0, 2, "9", "Num"), (0, 3, "÷", "Func"), (0, 4, "←", "Back"),
                (1, 0, "4", "Num"), (1, 1, "5", "Num"), (1, 2, "6", "Num"), (1, 3, "×", "Func"),
                (2, 0, "1", "Num"), (2, 1, "2", "Num"), (2, 2, "3", "Num"), (2, 3, "‒", "Func"), (2, 4, "=", "Equal"),
                (3, 0, "0", "Num"), (3, 2, ",", "Point"), (3, 3, "+", "Func")
            })
            {
                var button = new Button
                {
                    Content = key.Item3,
                    Tag = key.Item4,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                Grid.SetRow(button, key.Item1);
                Grid.SetColumn(button, key.Item2);
                button.Click += Button_OnClick;
                grid.Children.Add(button);
            }
            Content = grid;

            Loaded += CalculatorInputPaneOnLoaded;
            Unloaded += CalculatorInputPaneOnUnloaded;
        }
    }
}
