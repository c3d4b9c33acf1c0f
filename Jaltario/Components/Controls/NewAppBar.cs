/*
 * A ListView whose items must all be NewAppBarButton instances, with a Dots button that switches
 * every tracked button between compact and expanded mode. Expanding also shows the Test rectangle.
 * Losing focus forces the bar back to compact. The template parts are looked up in
 * OnApplyTemplate, so the click and focus handlers depend on it having run first.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Shapes;
namespace Jaltario.Components.Controls
{
    public class NewAppBar : ListView
    {
        /// <summary>
        /// Shared mode flag; it starts compact, matching the state OnItemsChanged forces on each
        /// button.
        /// </summary>
        private bool _isCompact = true;
        private Button _dots;
        private List<NewAppBarButton> _buttons = new List<NewAppBarButton>();
        private FrameworkElement _rect;
        /// <summary>
        /// async void: the override returns at the await, and the Root grid becomes visible about
        /// 100 ms later.
        /// </summary>
        protected override async void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _rect = this.FindChild<Rectangle>("Test");
            _dots = this.FindChild<Button>("Dots");
            var gd = this.FindChild<Grid>("Root");
            _dots.Click += DotsClick;
            await Task.Delay(100);
            gd.Visibility = Visibility.Visible;
        }
        private void DotsClick(object sender, RoutedEventArgs e)
        {
            // Toggles the mode; the Test rectangle is visible only when expanded, and every
            // tracked button follows the same flag.
            _isCompact = !_isCompact;
            _rect.Visibility = _isCompact ? Visibility.Collapsed : Visibility.Visible;
            foreach (var but in _buttons)
            {
                but.IsCompact = _isCompact;
            }
        }
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            // Losing focus always resets to compact, whatever the previous state, so the expanded
            // view lasts only while the control keeps focus.
            _isCompact = true;
            _rect.Visibility = Visibility.Collapsed;
            foreach (var but in _buttons)
            {
                but.IsCompact = _isCompact;
            }
        }
        protected override void OnItemsChanged(object e)
        {
            base.OnItemsChanged(e);
            // The list is rebuilt on every change, so removed items stop being tracked. A
            // non-NewAppBarButton item throws InvalidCastException after the buttons before it
            // were already added.
            _buttons = new List<NewAppBarButton>();
            foreach (var item in Items)
            {
                var but = item as NewAppBarButton;
                if (but != null)
                {
                    but.IsCompact = true;
                    _buttons.Add(but);
                }
                else throw new System.InvalidCastException("нужен NewAppBarButton");
            }
        }
    }
    public class NewAppBarButton : AppBarButton
    {
        public NewAppBarButton()
        {
            // Makes the control use the style keyed to NewAppBarButton rather than the
            // AppBarButton one.
            DefaultStyleKey = typeof(NewAppBarButton);
            IsCompact = true;
        }
        public Visibility Visibility
        {
            get { return base.Visibility; }
            set { base.Visibility = value; }
        }
    }
}
