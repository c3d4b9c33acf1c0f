// Plain stand-ins for the XAML pages and tutorial views, which stay out of the build with the visual layer
// (they are not in the first commit either). ContainerHelper (navigation settings, tutorials) and PushService
// name them by typeof; each page is the page of the view model of the same stem.

namespace Jaltario.Pages
{
    /// <summary>
    /// Page of MainViewModel (start screen before login).
    /// </summary>
    public sealed class MainPage : Windows.UI.Xaml.Controls.Page
    {
    }

    /// <summary>
    /// Page of MenuViewModel (main menu after login).
    /// </summary>
    public sealed class MenuPage : Windows.UI.Xaml.Controls.Page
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
