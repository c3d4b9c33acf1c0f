// Generated part of Jaltario/Components/Controls/Crop/CropControl.xaml, as the XAML compiler writes it:
// InitializeComponent builds the elements the .xaml declares (the work of the XAML loader), sets the x:Name fields
// and keeps the image's Source bound to the control's ImageSource.
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;

namespace Jaltario.Components.Controls.Crop
{
    partial class CropControl : global::Windows.UI.Xaml.Controls.UserControl
    {
        private UserControl root;
        private Image ClippedImage;
        private RectangleGeometry ClipRect;
        private Border RectTopLeft;
        private Border RectTopRight;
        private Border RectBotLeft;
        private Border RectBotRight;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            root = this;
            ClippedImage = new Image();
            ClipRect = new RectangleGeometry();
            var frame = new Path { StrokeThickness = 2, IsHitTestVisible = false, Data = ClipRect };

            Border Corner(HorizontalAlignment horizontal, VerticalAlignment vertical)
            {
                return new Border
                {
                    Width = 30,
                    Height = 30,
                    HorizontalAlignment = horizontal,
                    VerticalAlignment = vertical,
                    RenderTransform = new TranslateTransform()
                };
            }

            RectTopLeft = Corner(HorizontalAlignment.Left, VerticalAlignment.Top);
            RectTopRight = Corner(HorizontalAlignment.Right, VerticalAlignment.Top);
            RectBotLeft = Corner(HorizontalAlignment.Left, VerticalAlignment.Bottom);
            RectBotRight = Corner(HorizontalAlignment.Right, VerticalAlignment.Bottom);

            var grid = new Grid();
            grid.Children.Add(ClippedImage);
            grid.Children.Add(frame);
            grid.Children.Add(RectTopLeft);
            grid.Children.Add(RectTopRight);
            grid.Children.Add(RectBotLeft);
            grid.Children.Add(RectBotRight);
            Content = grid;

            RegisterName("root", root);
            RegisterName("ClippedImage", ClippedImage);
            RegisterName("ClipRect", ClipRect);
            RegisterName("RectTopLeft", RectTopLeft);
            RegisterName("RectTopRight", RectTopRight);
            RegisterName("RectBotLeft", RectBotLeft);
            RegisterName("RectBotRight", RectBotRight);

            // Source="{Binding ImageSource, ElementName=root}"
            RegisterPropertyChangedCallback(ImageSourceProperty, (sender, property) => ClippedImage.Source = ImageSource as ImageSource);
        }
    }
}
