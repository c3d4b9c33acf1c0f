// Generated part of Jaltario/Pages/Alf/PieChart.xaml, as the XAML compiler writes it:
// InitializeComponent builds the resources and elements the .xaml declares (the work of the XAML loader), sets the
// x:Name fields, keeps the total's text bound to the control's TotalAmountString and hooks up the events it names.
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace Jaltario.Pages.Alf
{
    partial class PieChart : global::Windows.UI.Xaml.Controls.UserControl
    {
        private PieChart userControl;
        private Storyboard rotateStoryBoard;
        private Style ButtonForMyFinance;
        private Canvas main;
        private Canvas root;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            userControl = this;
            rotateStoryBoard = new Storyboard();
            // The labels' look (transparent, white, no border, the content aligned as the label says).
            ButtonForMyFinance = new Style(typeof(Button));
            Resources["rotateStoryBoard"] = rotateStoryBoard;
            Resources["ButtonForMyFinance"] = ButtonForMyFinance;

            root = new Canvas { Width = 300, Height = 300, RenderTransform = new RotateTransform() };
            main = new Canvas { Width = 300, Height = 300 };
            main.Children.Add(root);
            var total = new TextBlock { HorizontalAlignment = HorizontalAlignment.Center, FontSize = 20 };
            Grid.SetRow(total, 1);
            var grid = new Grid();
            grid.Children.Add(main);
            grid.Children.Add(total);
            Content = grid;

            RegisterName("userControl", userControl);
            RegisterName("rotateStoryBoard", rotateStoryBoard);
            RegisterName("ButtonForMyFinance", ButtonForMyFinance);
            RegisterName("main", main);
            RegisterName("root", root);

            // Text="{Binding TotalAmountString, ElementName=userControl}"
            RegisterPropertyChangedCallback(CurrentTotalAmountString, (sender, property) => total.Text = TotalAmountString);

            rotateStoryBoard.Completed += RotateStoryBoardCompleted;
            total.Tapped += InfoOnTap;
        }
    }
}
