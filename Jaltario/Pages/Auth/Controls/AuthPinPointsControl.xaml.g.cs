namespace Jaltario.Pages.Auth.Controls {
    using System;
    using Windows.Foundation;
    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Controls.Primitives;
    using Windows.UI.Xaml.Data;
    using Windows.UI.Xaml.Documents;
    using Windows.UI.Xaml.Input;
    using Windows.UI.Xaml.Media;
    using Windows.UI.Xaml.Media.Animation;
    using Windows.UI.Xaml.Navigation;
    
    
    public sealed class AuthPinPointsControl : Windows.UI.Xaml.Controls.UserControl, Windows.UI.Xaml.Markup.IComponentConnector {
        
        private Windows.UI.Xaml.Controls.StackPanel PinPoints;
        private Windows.UI.Xaml.Shapes.Ellipse Pin1El;
        private Windows.UI.Xaml.Shapes.Ellipse Pin2El;
        private Windows.UI.Xaml.Shapes.Ellipse Pin3El;
        private Windows.UI.Xaml.Shapes.Ellipse Pin4El;
        private Windows.UI.Xaml.Shapes.Ellipse Pin5El;
        private Windows.UI.Xaml.VisualState Normal;
        private Windows.UI.Xaml.VisualState Animate;
        private bool _contentLoaded;
        
        public static readonly Windows.UI.Xaml.DependencyProperty StateProperty = Windows.UI.Xaml.DependencyProperty.Register("State", typeof(AuthPinPointsControlState), typeof(AuthPinPointsControl), new PropertyMetadata(AuthPinPointsControlState.Normal, OnStateChanged));
        
        public static readonly Windows.UI.Xaml.DependencyProperty PinStringProperty = Windows.UI.Xaml.DependencyProperty.Register("PinString", typeof(string), typeof(AuthPinPointsControl), new PropertyMetadata(string.Empty, OnPinStringChanged));
        
        public AuthPinPointsControlState State {
            get {
                return ((AuthPinPointsControlState)(this.GetValue(StateProperty)));
            }
            set {
                this.SetValue(StateProperty, value);
            }
        }

        private static void OnStateChanged(Windows.UI.Xaml.DependencyObject d, Windows.UI.Xaml.DependencyPropertyChangedEventArgs eventArgs)
        {
            ((AuthPinPointsControl)(d)).OnStateChanged(((AuthPinPointsControlState)(eventArgs.NewValue)));
        }

        private void OnStateChanged(AuthPinPointsControlState newValue)
        {
            Windows.UI.Xaml.VisualStateManager.GoToState(this, newValue.ToString(), true);
        }

        public string PinString {
            get {
                return ((string)(this.GetValue(PinStringProperty)));
            }
            set {
                this.SetValue(PinStringProperty, value);
            }
        }

        private static void OnPinStringChanged(Windows.UI.Xaml.DependencyObject d, Windows.UI.Xaml.DependencyPropertyChangedEventArgs eventArgs)
        {
            ((AuthPinPointsControl)(d)).OnPinStringChanged(((string)(eventArgs.NewValue)));
        }

        private void OnPinStringChanged(string newValue)
        {
            Windows.UI.Xaml.Media.SolidColorBrush[] brushes = new Windows.UI.Xaml.Media.SolidColorBrush[5];
            for (int i = 0; (i < 5); i = (i + 1))
            {
                if ((i < newValue.Length))
                {
                    brushes[i] = Jaltario.Common.Manager.AppResourceDictionary.GetResource<Windows.UI.Xaml.Media.SolidColorBrush>("sbBrushGreen");
                }
                else
                {
                    brushes[i] = new Windows.UI.Xaml.Media.SolidColorBrush(Windows.UI.Colors.White);
                }
            }

            this.Pin1El.Fill = brushes[0];
            this.Pin2El.Fill = brushes[1];
            this.Pin3El.Fill = brushes[2];
            this.Pin4El.Fill = brushes[3];
            this.Pin5El.Fill = brushes[4];
        }

        public AuthPinPointsControl()
        {
            this.InitializeComponent();
        }

        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            global::Windows.UI.Xaml.Application.LoadComponent(this, new global::System.Uri("ms-appx:///Pages/Auth/Controls/AuthPinPointsControl.xaml"), global::Windows.UI.Xaml.Controls.Primitives.ComponentResourceLocation.Application);
            this.PinPoints = ((Windows.UI.Xaml.Controls.StackPanel)(this.FindName("PinPoints")));
            this.Pin1El = ((Windows.UI.Xaml.Shapes.Ellipse)(this.FindName("Pin1El")));
            this.Pin2El = ((Windows.UI.Xaml.Shapes.Ellipse)(this.FindName("Pin2El")));
            this.Pin3El = ((Windows.UI.Xaml.Shapes.Ellipse)(this.FindName("Pin3El")));
            this.Pin4El = ((Windows.UI.Xaml.Shapes.Ellipse)(this.FindName("Pin4El")));
            this.Pin5El = ((Windows.UI.Xaml.Shapes.Ellipse)(this.FindName("Pin5El")));
            this.Normal = ((Windows.UI.Xaml.VisualState)(this.FindName("Normal")));
            this.Animate = ((Windows.UI.Xaml.VisualState)(this.FindName("Animate")));
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks", " 4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
}
