// Stand-in for the WinRT Windows.UI (Color, Colors), Windows.UI.Core (CoreWindow, CoreDispatcher),
// Windows.UI.ViewManagement (StatusBar, InputPane), Windows.UI.Notifications (tiles and toasts),
// Windows.UI.Popups (MessageDialog), Windows.Graphics.Display and Windows.Phone.UI.Input. The dispatcher
// hands on to the SynchronizationContext of the thread that activated the window (or runs work at once
// when none did); the status bar, input pane, tiles, toasts and dialogs are plain stand-ins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.Data.Xml.Dom;
using Windows.Foundation;

namespace Windows.UI
{
    public struct Color
    {
        public byte A;
        public byte R;
        public byte G;
        public byte B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public override string ToString()
        {
            return $"#{A:X2}{R:X2}{G:X2}{B:X2}";
        }
    }

    public static class Colors
    {
        public static Color Black => Color.FromArgb(0xFF, 0x00, 0x00, 0x00);
        public static Color White => Color.FromArgb(0xFF, 0xFF, 0xFF, 0xFF);
        public static Color Transparent => Color.FromArgb(0x00, 0xFF, 0xFF, 0xFF);
    }
}

namespace Windows.UI.Core
{
    public enum CoreDispatcherPriority
    {
        Idle = -2,
        Low = -1,
        Normal = 0,
        High = 1
    }

    public delegate void DispatchedHandler();

    /// <summary>
    /// The dispatcher of the UI thread. The UI thread is the one that activates the window
    /// (Window.Current.Activate) while it runs a SynchronizationContext; work from other threads
    /// is then posted to that context. Until then (a host without a message loop, tests) there is
    /// no UI thread: every thread may act for it and work runs at once on the caller.
    /// </summary>
    public sealed class CoreDispatcher
    {
        private SynchronizationContext _context;
        private int _threadId;

        internal CoreDispatcher()
        {
        }

        /// <summary>
        /// Makes the calling thread the UI thread when it has a SynchronizationContext.
        /// </summary>
        internal void BindToCurrentThread()
        {
            _context = SynchronizationContext.Current;
            _threadId = Environment.CurrentManagedThreadId;
        }

        public bool HasThreadAccess => _context == null || Environment.CurrentManagedThreadId == _threadId;

        public IAsyncAction RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            if (HasThreadAccess)
            {
                try
                {
                    agileCallback();
                    return AsyncOps.Done();
                }
                catch (Exception ex)
                {
                    return AsyncOps.Action(Task.FromException(ex));
                }
            }
            var completion = new TaskCompletionSource<bool>();
            // As on the phone, an exception of the work is not the caller's: it stays on the UI thread,
            // whose loop hands it to Application.UnhandledException.
            _context.Post(_ =>
            {
                try
                {
                    agileCallback();
                }
                finally
                {
                    completion.TrySetResult(true);
                }
            }, null);
            return AsyncOps.Action(completion.Task);
        }
    }

    /// <summary>
    /// The app's window; one per program, whichever thread asks for it.
    /// </summary>
    public sealed class CoreWindow
    {
        private static CoreWindow _window;
        private static readonly object Sync = new object();

        private CoreWindow()
        {
            Dispatcher = new CoreDispatcher();
        }

        public CoreDispatcher Dispatcher { get; }

        public Rect Bounds => new Rect(0, 0, 480, 800);

        public static CoreWindow GetForCurrentThread()
        {
            lock (Sync)
            {
                return _window ?? (_window = new CoreWindow());
            }
        }
    }
}

namespace Windows.UI.ViewManagement
{
    public sealed class StatusBarProgressIndicator
    {
        public string Text { get; set; }

        public double? ProgressValue { get; set; }

        public bool IsVisible { get; private set; }

        public IAsyncAction ShowAsync()
        {
            IsVisible = true;
            return AsyncOps.Done();
        }

        public IAsyncAction HideAsync()
        {
            IsVisible = false;
            return AsyncOps.Done();
        }
    }

    /// <summary>
    /// Plain stand-in for the phone's status bar: keeps colours, opacity, text and visibility.
    /// </summary>
    public sealed class StatusBar
    {
        private static readonly StatusBar Instance = new StatusBar();

        public static StatusBar GetForCurrentView()
        {
            return Instance;
        }

        public Color? BackgroundColor { get; set; }

        public Color? ForegroundColor { get; set; }

        public double BackgroundOpacity { get; set; }

        public bool IsVisible { get; private set; } = true;

        public StatusBarProgressIndicator ProgressIndicator { get; } = new StatusBarProgressIndicator();

        public Rect OccludedRect => IsVisible ? new Rect(0, 0, 480, 32) : new Rect(0, 0, 0, 0);

        public IAsyncAction ShowAsync()
        {
            IsVisible = true;
            return AsyncOps.Done();
        }

        public IAsyncAction HideAsync()
        {
            IsVisible = false;
            return AsyncOps.Done();
        }
    }

    public sealed class InputPaneVisibilityEventArgs
    {
        public InputPaneVisibilityEventArgs(Rect occludedRect)
        {
            OccludedRect = occludedRect;
        }

        public Rect OccludedRect { get; }

        public bool EnsuredFocusedElementInView { get; set; }
    }

    /// <summary>
    /// Plain stand-in for the on-screen keyboard: there is none here, so it never shows.
    /// </summary>
    public sealed class InputPane
    {
        private static readonly InputPane Instance = new InputPane();

        public static InputPane GetForCurrentView()
        {
            return Instance;
        }

        public Rect OccludedRect => new Rect(0, 0, 0, 0);

        public event TypedEventHandler<InputPane, InputPaneVisibilityEventArgs> Showing;

        public event TypedEventHandler<InputPane, InputPaneVisibilityEventArgs> Hiding;

        public bool TryShow()
        {
            return false;
        }

        public bool TryHide()
        {
            return true;
        }
    }
}

namespace Windows.UI.Notifications
{
    public enum ToastTemplateType
    {
        ToastImageAndText01 = 0,
        ToastImageAndText02 = 1,
        ToastImageAndText03 = 2,
        ToastImageAndText04 = 3,
        ToastText01 = 4,
        ToastText02 = 5,
        ToastText03 = 6,
        ToastText04 = 7
    }

    public enum TileTemplateType
    {
        TileSquare150x150Image = 0,
        TileWide310x150Image = 15,
        TileSquare71x71Image = 75
    }

    /// <summary>
    /// The template XML of tiles and toasts, as the system hands them out.
    /// </summary>
    internal static class Templates
    {
        public static XmlDocument Toast(ToastTemplateType type)
        {
            int images;
            int texts;
            switch (type)
            {
                case ToastTemplateType.ToastImageAndText01: images = 1; texts = 1; break;
                case ToastTemplateType.ToastImageAndText02:
                case ToastTemplateType.ToastImageAndText03: images = 1; texts = 2; break;
                case ToastTemplateType.ToastImageAndText04: images = 1; texts = 3; break;
                case ToastTemplateType.ToastText01: images = 0; texts = 1; break;
                case ToastTemplateType.ToastText02:
                case ToastTemplateType.ToastText03: images = 0; texts = 2; break;
                default: images = 0; texts = 3; break;
            }
            var body = string.Concat(Enumerable.Range(1, images).Select(i => $"<image id=\"{i}\" src=\"\"/>"))
                       + string.Concat(Enumerable.Range(1, texts).Select(i => $"<text id=\"{i}\"></text>"));
            var document = new XmlDocument();
            document.LoadXml($"<toast><visual><binding template=\"{type}\">{body}</binding></visual></toast>");
            return document;
        }

        public static XmlDocument Tile(TileTemplateType type)
        {
            string name;
            string fallback;
            switch (type)
            {
                case TileTemplateType.TileWide310x150Image: name = "TileWide310x150Image"; fallback = "TileWideImage"; break;
                case TileTemplateType.TileSquare71x71Image: name = "TileSquare71x71Image"; fallback = null; break;
                default: name = "TileSquare150x150Image"; fallback = "TileSquareImage"; break;
            }
            var fallbackAttribute = fallback == null ? string.Empty : $" fallback=\"{fallback}\"";
            var document = new XmlDocument();
            document.LoadXml($"<tile><visual version=\"2\"><binding template=\"{name}\"{fallbackAttribute}><image id=\"1\" src=\"\"/></binding></visual></tile>");
            return document;
        }
    }

    public sealed class TileNotification
    {
        public TileNotification(XmlDocument content)
        {
            Content = content ?? throw new ArgumentNullException(nameof(content));
        }

        public XmlDocument Content { get; }

        public DateTimeOffset? ExpirationTime { get; set; }

        public string Tag { get; set; }
    }

    /// <summary>
    /// Plain stand-in for the start-screen tile: keeps the notifications it was sent (up to five
    /// with the queue on, else the last one).
    /// </summary>
    public sealed class TileUpdater
    {
        private readonly List<TileNotification> _shown = new List<TileNotification>();
        private bool _queue;

        internal TileUpdater()
        {
        }

        internal IReadOnlyList<TileNotification> Shown
        {
            get { lock (_shown) { return _shown.ToList(); } }
        }

        public void EnableNotificationQueue(bool enable)
        {
            _queue = enable;
        }

        public void Update(TileNotification notification)
        {
            lock (_shown)
            {
                if (!_queue)
                    _shown.Clear();
                _shown.Add(notification);
                while (_shown.Count > 5)
                    _shown.RemoveAt(0);
            }
        }

        public void Clear()
        {
            lock (_shown)
            {
                _shown.Clear();
            }
        }
    }

    public static class TileUpdateManager
    {
        private static readonly TileUpdater Primary = new TileUpdater();

        public static TileUpdater CreateTileUpdaterForApplication()
        {
            return Primary;
        }

        public static XmlDocument GetTemplateContent(TileTemplateType type)
        {
            return Templates.Tile(type);
        }
    }

    public sealed class ToastNotification
    {
        public ToastNotification(XmlDocument content)
        {
            Content = content ?? throw new ArgumentNullException(nameof(content));
        }

        public XmlDocument Content { get; }

        public DateTimeOffset? ExpirationTime { get; set; }

        public string Tag { get; set; }

        public string Group { get; set; }

        public bool SuppressPopup { get; set; }
    }

    /// <summary>
    /// The action centre: toasts shown and not yet cleared.
    /// </summary>
    public sealed class ToastNotificationHistory
    {
        private readonly List<ToastNotification> _toasts = new List<ToastNotification>();

        internal void Add(ToastNotification toast)
        {
            lock (_toasts)
            {
                _toasts.Add(toast);
            }
        }

        public IReadOnlyList<ToastNotification> GetHistory()
        {
            lock (_toasts)
            {
                return _toasts.ToList();
            }
        }

        public void Clear()
        {
            lock (_toasts)
            {
                _toasts.Clear();
            }
        }

        public void Remove(string tag)
        {
            lock (_toasts)
            {
                _toasts.RemoveAll(t => t.Tag == tag);
            }
        }
    }

    /// <summary>
    /// Plain stand-in for the toast popup: a shown toast goes to the history (the action centre).
    /// </summary>
    public sealed class ToastNotifier
    {
        internal ToastNotifier()
        {
        }

        public void Show(ToastNotification notification)
        {
            ToastNotificationManager.History.Add(notification);
        }

        public void Hide(ToastNotification notification)
        {
        }
    }

    public static class ToastNotificationManager
    {
        public static ToastNotificationHistory History { get; } = new ToastNotificationHistory();

        public static ToastNotifier CreateToastNotifier()
        {
            return new ToastNotifier();
        }

        public static XmlDocument GetTemplateContent(ToastTemplateType type)
        {
            return Templates.Toast(type);
        }
    }
}

namespace Windows.UI.Popups
{
    public delegate void UICommandInvokedHandler(IUICommand command);

    public interface IUICommand
    {
        string Label { get; set; }
        object Id { get; set; }
        UICommandInvokedHandler Invoked { get; set; }
    }

    public sealed class UICommand : IUICommand
    {
        public UICommand()
        {
        }

        public UICommand(string label)
        {
            Label = label;
        }

        public UICommand(string label, UICommandInvokedHandler action)
        {
            Label = label;
            Invoked = action;
        }

        public UICommand(string label, UICommandInvokedHandler action, object commandId)
        {
            Label = label;
            Invoked = action;
            Id = commandId;
        }

        public string Label { get; set; }
        public object Id { get; set; }
        public UICommandInvokedHandler Invoked { get; set; }
    }

    /// <summary>
    /// Plain stand-in for the system dialog: no one is there to choose, so it closes at once with
    /// its default command (or a plain "Close" when it has none), as the Enter key would.
    /// </summary>
    public sealed class MessageDialog
    {
        public MessageDialog(string content)
        {
            Content = content;
        }

        public MessageDialog(string content, string title)
        {
            Content = content;
            Title = title;
        }

        public string Content { get; set; }

        public string Title { get; set; }

        public IList<IUICommand> Commands { get; } = new List<IUICommand>();

        public uint DefaultCommandIndex { get; set; }

        public uint CancelCommandIndex { get; set; } = uint.MaxValue;

        /// <summary>
        /// Raised by ShowAsync with the dialog and the command it closed with, for the host to show.
        /// </summary>
        public static event Action<MessageDialog, IUICommand> Shown;

        public IAsyncOperation<IUICommand> ShowAsync()
        {
            IUICommand chosen;
            if (Commands.Count == 0)
                chosen = new UICommand("Close");
            else if (DefaultCommandIndex < Commands.Count)
                chosen = Commands[(int)DefaultCommandIndex];
            else
                chosen = Commands[0];
            Shown?.Invoke(this, chosen);
            chosen.Invoked?.Invoke(chosen);
            return AsyncOps.Result(chosen);
        }
    }
}

namespace Windows.Graphics.Display
{
    /// <summary>
    /// The screen of the phone being stood in for: 96 dpi, one raw pixel per view pixel.
    /// </summary>
    public sealed class DisplayInformation
    {
        private static readonly DisplayInformation Instance = new DisplayInformation();

        public static DisplayInformation GetForCurrentView()
        {
            return Instance;
        }

        public float LogicalDpi => 96f;

        public double RawPixelsPerViewPixel => 1.0;

        public float RawDpiX => 96f;

        public float RawDpiY => 96f;
    }
}

namespace Windows.Phone.UI.Input
{
    public sealed class BackPressedEventArgs
    {
        public bool Handled { get; set; }
    }

    public static class HardwareButtons
    {
        public static event EventHandler<BackPressedEventArgs> BackPressed;

        /// <summary>
        /// The host's press of the Back button; true when a handler took it.
        /// </summary>
        internal static bool Press()
        {
            var args = new BackPressedEventArgs();
            BackPressed?.Invoke(null, args);
            return args.Handled;
        }
    }
}
