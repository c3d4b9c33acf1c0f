/*
 * Ends demo mode when clicked, using the IDemoService resolved from Caliburn.Micro's IoC
 * container.
 */
using Caliburn.Micro;
using Jaltario.Common.Interfaces;

namespace Jaltario.Components.Controls
{
    public sealed partial class DemoCloseButton
    {
        public DemoCloseButton()
        {
            InitializeComponent();
        }

        private void CloseDemoClick(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            IoC.Get<IDemoService>().EndDemoMode();
        }
    }
}
