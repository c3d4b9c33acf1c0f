// Generated part of Jaltario/Components/Controls/TutorialDialog.xaml, as the XAML compiler writes it:
// InitializeComponent builds the elements the .xaml declares (the work of the XAML loader), sets the x:Name fields,
// keeps the dots' SelectedIndex bound to the pivot's and hooks up the events it names.
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Components.Controls
{
    partial class TutorialDialog : global::Windows.UI.Xaml.Controls.Page
    {
        private LooplessPivot LooplessPivotElement;
        private ListView EllipsesList;
        private Button ContinueButton;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            LooplessPivotElement = new LooplessPivot();
            EllipsesList = new ListView { HorizontalAlignment = HorizontalAlignment.Center, IsHitTestVisible = false };
            Grid.SetRow(EllipsesList, 1);
            ContinueButton = new Button { HorizontalAlignment = HorizontalAlignment.Stretch };
            var closeButton = new Button { Content = new SymbolIcon { Symbol = "Cancel" } };
            Grid.SetColumn(closeButton, 1);
            var buttons = new Grid();
            Grid.SetRow(buttons, 2);
            buttons.Children.Add(ContinueButton);
            buttons.Children.Add(closeButton);
            var root = new Grid();
            root.Children.Add(LooplessPivotElement);
            root.Children.Add(EllipsesList);
            root.Children.Add(buttons);
            Content = root;

            RegisterName("LooplessPivotElement", LooplessPivotElement);
            RegisterName("EllipsesList", EllipsesList);
            RegisterName("ContinueButton", ContinueButton);

            // SelectedIndex="{Binding SelectedIndex, ElementName=LooplessPivotElement}"
            LooplessPivotElement.SelectionChanged += (sender, e) => EllipsesList.SelectedIndex = LooplessPivotElement.SelectedIndex;
            EllipsesList.SelectionChanged += EllipsesListSelectionChanged;
            ContinueButton.Click += NextButtonClick;
            closeButton.Click += CloseButtonClick;
        }
    }
}
