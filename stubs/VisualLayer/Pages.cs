// Plain stand-ins for the XAML pages and tutorial views, which are not in the first commit. ContainerHelper
// (navigation settings, tutorials) and PushService name them by typeof; each page is the page of the view model of the
// same stem. A page whose type info names CachedPage as its base derives from it, so the frame keeps it.

namespace Jaltario.Pages
{
    /// <summary>
    /// Page of MainViewModel (start screen before login).
    /// </summary>
    public sealed class MainPage : Windows.UI.Xaml.Controls.Page
    {
    }

    /// <summary>
    /// Page of MenuViewModel (main menu after login). Its pivot shows the view of the chosen screen (SelectedItem)
    /// where one is built (the Payments page's list), bound to that screen as cal:View.Model binds it.
    /// </summary>
    public sealed class MenuPage : CachedPage
    {
        private readonly Windows.UI.Xaml.Controls.ContentControl _pivotItem = new Windows.UI.Xaml.Controls.ContentControl();
        private ViewModels.MenuViewModel _menu;

        public MenuPage()
        {
            Content = _pivotItem;
            Loaded += (sender, e) =>
            {
                if (_menu != null || !(DataContext is ViewModels.MenuViewModel menu))
                    return;
                _menu = menu;
                _menu.PropertyChanged += (s, args) =>
                {
                    if (args.PropertyName == nameof(ViewModels.MenuViewModel.SelectedItem))
                        ShowSelected();
                };
                ShowSelected();
            };
        }

        private void ShowSelected()
        {
            var screen = _menu.SelectedItem;
            var viewType = screen == null ? null : Caliburn.Micro.ViewLocator.LocateTypeForModelType(screen.GetType(), null, null);
            var view = viewType == null || viewType.IsGenericType ? null : (Windows.UI.Xaml.FrameworkElement)System.Activator.CreateInstance(viewType);
            if (view != null)
                Caliburn.Micro.ViewModelBinder.Bind(screen, view, null);
            _pivotItem.Content = view;
            view?.RaiseLoaded();
        }
    }
}

namespace Jaltario.Pages.Payments.Crowdgifting
{
    /// <summary>
    /// Page of CrowdgiftingViewModel (the money requests).
    /// </summary>
    public sealed class CrowdgiftingPage : CachedPage
    {
    }
}

namespace Jaltario.Pages.Payments.Template
{
    /// <summary>
    /// Page of TemplatesListViewModel (the templates).
    /// </summary>
    public sealed class TemplatesListPage : CachedPage
    {
    }
}

namespace Jaltario.Pages.Auth
{
    /// <summary>
    /// Page of RegistrationViewModel (login).
    /// </summary>
    public sealed class RegistrationPage : Windows.UI.Xaml.Controls.Page
    {
    }
}

namespace Jaltario.Pages.Tutorials
{
    using Jaltario.Common;

    /// <summary>
    /// Tutorial page about goals (a XAML view registered with the tutorial service).
    /// </summary>
    public sealed class GoalTutorialView : ITutorialView
    {
    }

    /// <summary>
    /// Tutorial page about push notifications.
    /// </summary>
    public sealed class PushTutorialView : ITutorialView
    {
    }

    /// <summary>
    /// Tutorial page about service payments.
    /// </summary>
    public sealed class ServicePaymentTutorialView : ITutorialView
    {
    }
}
