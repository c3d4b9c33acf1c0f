/*
 * Code-behind for the messenger page that lifts the page above the on-screen keyboard and keeps
 * the newest message in view. Navigating to the page attaches handlers to the current view's
 * InputPane and to the view model's MessagesAdded event, and navigating away detaches them.
 */
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Jaltario.ViewModels.Messenger;
using Windows.UI.ViewManagement;

namespace Jaltario.Pages.Messenger
{
    public sealed partial class MessengerPage
    {
        /// <summary>
        /// Height hidden by the keyboard at the last Showing event; it is used for both the upward
        /// shift and the message box limit.
        /// </summary>
        private double _offSet;
        public MessengerPage()
        {
            InitializeComponent();
        }

        private void HidingHandler(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            RenderTransform = new TranslateTransform { Y = 0 };
            args.EnsuredFocusedElementInView = false;
        }

        private void ShowingHandler(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            _offSet = args.OccludedRect.Height;

            // For example, a Body 800 high with a 300-high keyboard caps the message box at 500,
            // so it fits in the visible part.
            messageBox.MaxHeight = this.Body.ActualHeight - this._offSet;

            args.EnsuredFocusedElementInView = true;

            RenderTransform = new TranslateTransform { Y = -_offSet };
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            var inputPane = InputPane.GetForCurrentView();
            inputPane.Showing += ShowingHandler;
            inputPane = InputPane.GetForCurrentView();
            inputPane.Hiding += HidingHandler;
            // DataContext is checked only here, so new-message scrolling is hooked up only if it
            // is a MessengerViewModel at navigation time, while the keyboard handlers stay
            // attached either way.
            var viewModel = DataContext as MessengerViewModel;
            if (viewModel == null)
            { return; }
            viewModel.MessagesAdded += OnMessagesAdded;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            base.OnNavigatedFrom(e);
            var inputPane = InputPane.GetForCurrentView();
            inputPane.Showing -= ShowingHandler;
            inputPane.Hiding -= HidingHandler;
            var viewModel = DataContext as MessengerViewModel;
            if (viewModel == null)
            { return; }
            viewModel.MessagesAdded -= OnMessagesAdded;
        }

        private void OnMessagesAdded(object sender, EventArgs e)
        {
            // An empty list gives -1 and returns early. UpdateLayout runs first so newly added
            // items are laid out before the last one is selected and scrolled to.
            var newSelectedIndex = Messages.Items.Count-1;
            if (newSelectedIndex < 0)
            { return; }
            Messages.UpdateLayout();
            Messages.SelectedIndex = newSelectedIndex;
            Messages.ScrollIntoView(Messages.SelectedItem);
        }
    }
}
