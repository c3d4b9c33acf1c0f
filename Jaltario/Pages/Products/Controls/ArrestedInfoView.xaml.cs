/*
 * Page whose click handler opens the configured arrests information link in a browser through the
 * system components service.
 */
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Core;
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Jaltario.Pages.Products.Controls
{
    public sealed partial class ArrestedInfoView : Page
    {
        public ArrestedInfoView()
        {
            this.InitializeComponent();
        }

        private void InfoClick(object sender, RoutedEventArgs e)
        {
            // Both services are resolved from Caliburn's IoC container at click time, so they must
            // be registered before the first click.
            var systemComponentsManager = IoC.Get<ISystemComponentsManager>();
            var appConfigurations = IoC.Get<IAppConfigurations>();
            // new Uri throws if ArrestsInfoLink is null or not an absolute URI, and that exception
            // escapes the click handler.
            systemComponentsManager.BrowserStartAsync(new Uri(appConfigurations.ArrestsInfoLink));
        }
    }
}
