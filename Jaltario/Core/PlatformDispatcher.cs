using Windows.UI.Core;

namespace Jaltario.Core
{
    /// <summary>
    /// Доступ к диспетчеру UI-потока платформы для переносимого кода.
    /// </summary>
    public interface IPlatformDispatcher
    {
        /// <summary>
        /// True when the calling thread is the UI thread.
        /// </summary>
        bool HasThreadAccess { get; }
    }

    /// <summary>
    /// The dispatcher set once at start by App.Configure; portable code asks it whether it runs on the UI thread.
    /// </summary>
    public static class PlatformDispatcher
    {
        public static IPlatformDispatcher Current { get; private set; }

        public static void Configure(IPlatformDispatcher dispatcher)
        {
            Current = dispatcher;
        }
    }

    /// <summary>
    /// Dispatcher of the XAML window of the thread that creates it (the UI thread at start).
    /// </summary>
    public class XamlDispatcher : IPlatformDispatcher
    {
        private readonly CoreDispatcher _dispatcher;

        public XamlDispatcher()
        {
            _dispatcher = CoreWindow.GetForCurrentThread().Dispatcher;
        }

        public bool HasThreadAccess
        {
            get { return _dispatcher.HasThreadAccess; }
        }
    }
}
