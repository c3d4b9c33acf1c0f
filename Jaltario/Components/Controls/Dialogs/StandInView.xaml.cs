/*
 * A page whose hide handler resolves the window manager through Caliburn.Micro's IoC container and
 * asks it to close this page.
 */
using System.Runtime.CompilerServices;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Components.Controls.Dialogs
{
	public sealed partial class StandInView : Page
	{
		public StandInView()
		{
			this.InitializeComponent();
		}

        async private void HideClick(object sender, RoutedEventArgs e)
        {
            Caliburn.Micro.IoC.Get<Jaltario.Common.IWindowManager>().Close(this);
        }
    }
}
