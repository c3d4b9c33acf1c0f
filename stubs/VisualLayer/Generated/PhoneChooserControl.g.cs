// Generated part of Jaltario/Components/Controls/PhoneChooserControl.xaml, as the XAML compiler writes it:
// InitializeComponent builds the resources and elements the .xaml declares (the work of the XAML loader) and sets
// the x:Name fields.
namespace Jaltario.Components.Controls
{
    partial class PhoneChooserControl : global::Windows.UI.Xaml.Controls.UserControl
    {
        private global::Windows.UI.Xaml.Style MenuItemStyle;

        private global::Windows.UI.Xaml.Style MenuFlyoutPresenterStyle;

        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
                return;
            _contentLoaded = true;

            MenuItemStyle = new global::Windows.UI.Xaml.Style(typeof(global::Windows.UI.Xaml.Controls.MenuFlyoutItem));
            Resources["MenuItemStyle"] = MenuItemStyle;
            RegisterName("MenuItemStyle", MenuItemStyle);
            MenuFlyoutPresenterStyle = new global::Windows.UI.Xaml.Style(typeof(global::Windows.UI.Xaml.Controls.MenuFlyoutPresenter));
            Resources["MenuFlyoutPresenterStyle"] = MenuFlyoutPresenterStyle;
            RegisterName("MenuFlyoutPresenterStyle", MenuFlyoutPresenterStyle);

            Content = new global::Windows.UI.Xaml.Controls.Grid();
        }
    }
}
