/*
 * Code-behind for a XAML page; construction only loads the components defined in its markup.
 */
using Windows.UI.Xaml.Controls;

namespace Jaltario.Pages.Menu
{
    public sealed partial class DemoView : Page
    {
        public DemoView()
        {
            this.InitializeComponent();
        }
    }
}
