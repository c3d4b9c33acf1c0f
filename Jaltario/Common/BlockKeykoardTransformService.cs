/*
 * Handles the on-screen keyboard's Showing and Hiding events for the current view. It stops the
 * system from shifting the UI when the root frame's current page implements
 * IBlockableKeyboardTransformPage or a manual block is on. Pause and Resume switch all handling
 * off and on without unsubscribing, and the manual block is kept as a separate flag.
 */
using Windows.UI.Xaml.Controls;
using Windows.UI.ViewManagement;

namespace Jaltario.Common
{
    public class BlockKeykoardTransformService : IBlockKeyboardTransformService
    {
        private readonly Frame _rootFrame;
        private bool _serviceIsStoped;
        private bool _manualBlock;

        public bool IsWorking
        {
            get { return !_serviceIsStoped; }
        }

        public BlockKeykoardTransformService(Frame rootFrame)
        {
            _rootFrame = rootFrame;
            var inputPane = InputPane.GetForCurrentView();
            inputPane.Showing += InputPaneShowing;

            inputPane = InputPane.GetForCurrentView();
            inputPane.Hiding += InputPaneHiding;
        }

        public void Pause()
        {
            _serviceIsStoped = true;
        }

        public void Resume()
        {
            _serviceIsStoped = false;
        }

        public void StartManualBlock()
        {
            _manualBlock = true;
        }

        public void StopManualBlock()
        {
            _manualBlock = false;
        }

        private void InputPaneHiding(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            if (_serviceIsStoped)
                return;

            // On hiding, the flag is reset to false whenever the service is running.
            args.EnsuredFocusedElementInView = false;
        }

        private void InputPaneShowing(InputPane sender, InputPaneVisibilityEventArgs args)
        {
            if (_serviceIsStoped)
                return;

            // Setting EnsuredFocusedElementInView to true tells the system the app keeps the
            // focused element in view itself, so the system does not move the content. Otherwise
            // the flag is left as the system set it.
            if ((_rootFrame.Content is IBlockableKeyboardTransformPage) || _manualBlock)
                args.EnsuredFocusedElementInView = true;
        }
    }
}
