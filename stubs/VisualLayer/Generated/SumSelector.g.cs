// Generated part of Jaltario/Components/Controls/SumSelector.xaml, as the XAML compiler writes it:
// InitializeComponent builds the elements the .xaml declares (the work of the XAML loader), sets the x:Name fields
// and hooks up the events it names.
using Windows.UI.Xaml.Controls;

namespace Jaltario.Components.Controls
{
    partial class SumSelector : global::Windows.UI.Xaml.Controls.UserControl
    {
        private TextBox SumTextBox;
        private SliderSelectorAdvanced SumSlider;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            SumTextBox = new TextBox();
            SumSlider = new SliderSelectorAdvanced();
            var panel = new StackPanel();
            panel.Children.Add(SumTextBox);
            panel.Children.Add(SumSlider);
            Content = panel;

            RegisterName("SumTextBox", SumTextBox);
            RegisterName("SumSlider", SumSlider);

            SumTextBox.LostFocus += SumTextBoxOnLostFocus;
            SumTextBox.TextChanged += SumTextBoxOnTextChanged;
            SumSlider.ValueChanged += SumSliderOnValueChanged;
        }
    }
}
