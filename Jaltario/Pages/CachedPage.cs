/*
 * Pages built on this class stay in the frame's navigation cache until they are left by a back
 * navigation, at which point caching is switched off for them.
 */
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Jaltario.Pages
{
    public class CachedPage : Page
    {
        public CachedPage()
        {
            NavigationCacheMode = NavigationCacheMode.Required;
        }

        protected override void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
            base.OnNavigatingFrom(e);
            if (e.NavigationMode == NavigationMode.Back)
            {
                NavigationCacheMode = NavigationCacheMode.Disabled;
            }
        }
    }
}
