/*
 * When the view model in DataContext raises MessagesAdded, the page waits half a second and then
 * scrolls the Messages list to vertical offset 1 with an animation. The handler is attached only
 * if DataContext is a MessengerNewViewModel at the time the page is navigated to.
 */
using Jaltario.ViewModels.MessengerNew;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using WinRTXamlToolkit.Controls.Extensions;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Jaltario.Pages.MessengerNew
{
    public sealed partial class MessengerNewPage : Page
    {
        public MessengerNewPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            var viewModel = DataContext as MessengerNewViewModel;
            // If the DataContext is not yet a MessengerNewViewModel (for example null), nothing is
            // attached and this page never scrolls on new messages.
            if (viewModel == null) return;
            viewModel.MessagesAdded += OnMessagesAdded;
        }

        /// <summary>
        /// The handler is async void, so the code that raises the event does not wait for the delay
        /// or the scroll.
        /// </summary>
        private async void OnMessagesAdded(object sender, System.EventArgs e)
        {
            await Task.Delay(500);
            // The scroll runs on the UI thread through Caliburn's Execute, because it touches the
            // visual tree.
            Execute.OnUIThread(async () =>
            {
                await Messages.GetScrollViewer().ScrollToVerticalOffsetWithAnimation(1, 0.5);
            });
        }
    }
}
