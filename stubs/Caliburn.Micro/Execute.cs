// Stand-in for Caliburn.Micro's Execute (UI-thread marshalling), over the dispatcher of the app's CoreWindow as in
// the WinRT library: on the UI thread (or where no UI thread is set up) an action runs at once; from another
// thread OnUIThread waits for the UI thread to run it, BeginOnUIThread queues it and OnUIThreadAsync returns a task.
using System;
using System.Threading.Tasks;
using Windows.UI.Core;

namespace Caliburn.Micro
{
    public static class Execute
    {
        public static void OnUIThread(this System.Action action)
        {
            var dispatcher = CoreWindow.GetForCurrentThread().Dispatcher;
            if (dispatcher.HasThreadAccess)
            {
                action();
                return;
            }

            dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => action()).AsTask().GetAwaiter().GetResult();
        }

        public static void BeginOnUIThread(this System.Action action)
        {
            var dispatcher = CoreWindow.GetForCurrentThread().Dispatcher;
            if (dispatcher.HasThreadAccess)
            {
                action();
                return;
            }

            var queued = dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => action());
        }

        /// <summary>
        /// A task that holds the outcome of the action (failed when it threw).
        /// </summary>
        public static Task OnUIThreadAsync(this System.Action action)
        {
            return CoreWindow.GetForCurrentThread().Dispatcher.RunAsync(CoreDispatcherPriority.Normal, () => action()).AsTask();
        }
    }
}
