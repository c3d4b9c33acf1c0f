// Plain stand-in for the XAML control 008_Jaltario/src/Components/Controls/CalculatorInputPane.xaml.cs while it stays
// out of the build with the visual layer (this file goes when that control is built). App's Back handler asks the
// pane whether it is open; this one never opens.
using Windows.UI.Xaml.Controls;

namespace Jaltario.Components.Controls
{
    /// <summary>
    /// The calculator pane of amount fields.
    /// </summary>
    public sealed class CalculatorInputPane : UserControl
    {
        private static CalculatorInputPane _instance;

        public static CalculatorInputPane Instance => _instance ?? (_instance = new CalculatorInputPane());

        public bool IsCalculatorPaneOpen { get; private set; }
    }
}
