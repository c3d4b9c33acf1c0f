// Generated part of Jaltario/Components/Controls/PeriodSelector.xaml, as the XAML compiler writes it:
// InitializeComponent builds the elements the .xaml declares (the work of the XAML loader), sets the x:Name fields
// and hooks up the events it names.
using Windows.UI.Xaml.Controls;

namespace Jaltario.Components.Controls
{
    partial class PeriodSelector : global::Windows.UI.Xaml.Controls.UserControl
    {
        private SliderSelectorAdvanced SliderTime;
        private PeriodPicker PeriodPicker;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            SliderTime = new SliderSelectorAdvanced();
            PeriodPicker = new PeriodPicker();
            var panel = new StackPanel();
            panel.Children.Add(SliderTime);
            panel.Children.Add(PeriodPicker);
            Content = panel;

            RegisterName("SliderTime", SliderTime);
            RegisterName("PeriodPicker", PeriodPicker);

            SliderTime.ValueChanged += SliderTimeOnValueChanged;
            PeriodPicker.DateChanged += PeriodPickerOnDateChanged;
        }
    }
}
