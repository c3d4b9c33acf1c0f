// Stand-in for the parts of the WinRT XAML framework (Windows.UI.Xaml and its Controls, Controls.Maps,
// Data, Input, Media, Media.Imaging, Navigation, Shapes) that non-visual code reads: value types and
// enums, event args, Window, the Application with its lifecycle and App.xaml-loaded resources, a
// navigating Frame, and plain element classes that only hold their properties. Nothing is drawn;
// rendering and image decoding are plain stand-ins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Windows.UI.Xaml
{
    public enum Visibility
    {
        Visible = 0,
        Collapsed = 1
    }

    public enum FocusState
    {
        Unfocused = 0,
        Pointer = 1,
        Keyboard = 2,
        Programmatic = 3
    }

    public enum GridUnitType
    {
        Auto = 0,
        Pixel = 1,
        Star = 2
    }

    public struct GridLength
    {
        public GridLength(double pixels) : this(pixels, GridUnitType.Pixel)
        {
        }

        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }
        public bool IsAbsolute => GridUnitType == GridUnitType.Pixel;
        public bool IsAuto => GridUnitType == GridUnitType.Auto;
        public bool IsStar => GridUnitType == GridUnitType.Star;
        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);

        public override string ToString()
        {
            return IsAuto ? "Auto" : IsStar ? $"{Value}*" : Value.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public struct Thickness
    {
        public Thickness(double uniformLength) : this(uniformLength, uniformLength, uniformLength, uniformLength)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public partial class DependencyObject
    {
        private readonly Dictionary<string, object> _attached = new Dictionary<string, object>();

        /// <summary>
        /// Read from the calling thread's CoreWindow on every call. In WinRT, this is the
        /// dispatcher of the thread the object was created on, whichever thread asks.
        /// </summary>
        public CoreDispatcher Dispatcher => CoreWindow.GetForCurrentThread().Dispatcher;

        internal object GetAttached(string name)
        {
            object value;
            return _attached.TryGetValue(name, out value) ? value : null;
        }

        internal void SetAttached(string name, object value)
        {
            _attached[name] = value;
        }
    }

    public class RoutedEventArgs
    {
        public object OriginalSource { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public partial class UIElement : DependencyObject
    {
        public double Opacity { get; set; } = 1;

        public Visibility Visibility { get; set; }

        public CacheMode CacheMode { get; set; }

        public Transform RenderTransform { get; set; }

        public bool IsHitTestVisible { get; set; } = true;

        public event Input.TappedEventHandler Tapped;

        /// <summary>
        /// The host's touch: a finger tapped the element.
        /// </summary>
        public void RaiseTapped()
        {
            // Only this element's own Tapped handlers run, and the tap never moves on to its
            // parents. In WinRT, Tapped is a routed event that bubbles up the element tree.
            Tapped?.Invoke(this, new Input.TappedRoutedEventArgs { OriginalSource = this });
        }

        public event Input.HoldingEventHandler Holding;

        /// <summary>
        /// The host's touch: a finger held on source, an element inside this one, whose Holding bubbles up to it.
        /// </summary>
        internal void RaiseHolding(UIElement source)
        {
            Holding?.Invoke(this, new Input.HoldingRoutedEventArgs { OriginalSource = source });
        }
    }

    public partial class FrameworkElement : UIElement
    {
        public object DataContext { get; set; }

        public string Name { get; set; }

        public object Tag { get; set; }

        public double Width { get; set; } = double.NaN;

        public double Height { get; set; } = double.NaN;

        /// <summary>
        /// No layout runs here, so the actual size is the set Width, or 0 while Width is unset
        /// (NaN). In WinRT, ActualWidth and ActualHeight come from layout, whatever Width says.
        /// </summary>
        public double ActualWidth => double.IsNaN(Width) ? 0 : Width;

        public double ActualHeight => double.IsNaN(Height) ? 0 : Height;

        public Thickness Margin { get; set; }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public DependencyObject Parent { get; internal set; }

        public event RoutedEventHandler Loaded;

        public event RoutedEventHandler Unloaded;
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    /// <summary>
    /// Visual states are the groups an element's XAML declares (its generated part adds them; control
    /// templates are not loaded): going to a state stops the storyboard of the group's last state and
    /// begins the new one's. A user control's or page's states are those of its root element.
    /// </summary>
    public class VisualStateManager : DependencyObject
    {
        /// <summary>
        /// useTransitions is ignored here, so the state's storyboard begins at once. In WinRT,
        /// passing true plays the group's VisualTransition storyboards between the two states.
        /// </summary>
        public static bool GoToState(Controls.Control control, string stateName, bool useTransitions)
        {
            var groups = GetVisualStateGroups(control);
            if (groups.Count == 0 && (control as Controls.UserControl)?.Content is FrameworkElement root)
                groups = GetVisualStateGroups(root);
            var group = groups.FirstOrDefault(g => g.States.Any(s => s.Name == stateName));
            if (group == null)
                return false;
            group.CurrentState?.Storyboard?.Stop();
            group.CurrentState = group.States.First(s => s.Name == stateName);
            group.CurrentState.Storyboard?.Begin();
            return true;
        }

        public static IList<VisualStateGroup> GetVisualStateGroups(FrameworkElement obj)
        {
            if (obj == null)
                throw new ArgumentNullException(nameof(obj));
            var groups = obj.GetAttached("VisualStateGroups") as IList<VisualStateGroup>;
            if (groups == null)
            {
                groups = new List<VisualStateGroup>();
                obj.SetAttached("VisualStateGroups", groups);
            }
            return groups;
        }
    }

    public sealed class VisualStateGroup : DependencyObject
    {
        public string Name { get; set; }

        public IList<VisualState> States { get; } = new List<VisualState>();

        public VisualState CurrentState { get; internal set; }
    }

    public sealed partial class VisualState : DependencyObject
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// The app window: one per program; Content is the root element the host puts in it.
    /// </summary>
    public sealed class Window
    {
        private static readonly Window Instance = new Window();

        /// <summary>
        /// The same window is returned on every thread. In WinRT, Window.Current is null on a
        /// thread that has no window, such as a background thread.
        /// </summary>
        public static Window Current => Instance;

        public UIElement Content { get; set; }

        public CoreDispatcher Dispatcher => CoreWindow.GetForCurrentThread().Dispatcher;

        public CoreWindow CoreWindow => CoreWindow.GetForCurrentThread();

        public Rect Bounds => CoreWindow.Bounds;

        public bool Visible { get; private set; }

        /// <summary>
        /// Shows the window; the calling thread becomes the UI thread (see CoreDispatcher).
        /// </summary>
        public void Activate()
        {
            CoreWindow.GetForCurrentThread().Dispatcher.BindToCurrentThread();
            Visible = true;
        }

        public void Close()
        {
            Visible = false;
        }
    }

    /// <summary>
    /// The running application: the last one made, or a plain one made on first use. The host raises its
    /// lifecycle (launch, activation, suspend, resume) and hands it the UI thread's unhandled exceptions
    /// through ApplicationHost, as the phone's runtime does.
    /// </summary>
    public class Application
    {
        private static Application _current;

        public Application()
        {
            _current = this;
        }

        public static Application Current => _current ?? new Application();

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();

        public event EventHandler<object> Resuming;

        public event SuspendingEventHandler Suspending;

        public event UnhandledExceptionEventHandler UnhandledException;

        /// <summary>
        /// Set once the app asked to end; the host then ends the process.
        /// </summary>
        public bool IsExiting { get; private set; }

        public void Exit()
        {
            // Only the flag is set, and the process keeps running until the host reads IsExiting.
            // In WinRT, Exit ends the app itself.
            IsExiting = true;
        }

        protected internal virtual void OnLaunched(LaunchActivatedEventArgs args)
        {
        }

        protected internal virtual void OnActivated(IActivatedEventArgs args)
        {
        }

        /// <summary>
        /// Loads the XAML markup of a component (ms-appx:///App.xaml: an embedded resource of the component's
        /// assembly named by the path). Only the resource dictionary of an Application is read here: each
        /// keyed Color, SolidColorBrush and ControlTemplate goes into Resources; nothing else is loaded.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var name = resourceLocator.AbsolutePath.TrimStart('/');
            using (var stream = component.GetType().Assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                    throw new ArgumentException("No component markup at " + resourceLocator, nameof(resourceLocator));
                var application = component as Application;
                var x = global::System.Xml.Linq.XNamespace.Get("http://schemas.microsoft.com/winfx/2006/xaml");
                var root = global::System.Xml.Linq.XDocument.Load(stream).Root;
                var dictionaries = root.Elements().Where(e => e.Name.LocalName.EndsWith(".Resources", StringComparison.Ordinal))
                    .SelectMany(e => e.Elements()).Where(e => e.Name.LocalName == "ResourceDictionary");
                foreach (var element in dictionaries.SelectMany(d => d.Elements()))
                {
                    var key = (string)element.Attribute(x + "Key");
                    if (key == null || application == null)
                        continue;
                    switch (element.Name.LocalName)
                    {
                        case "Color":
                            application.Resources[key] = ParseColor(element.Value);
                            break;
                        case "SolidColorBrush":
                            application.Resources[key] = new SolidColorBrush(ParseColor((string)element.Attribute("Color")));
                            break;
                        case "ControlTemplate":
                            application.Resources[key] = new Controls.ControlTemplate { TargetType = (string)element.Attribute("TargetType") };
                            break;
                    }
                }
            }
        }

        private static Color ParseColor(string text)
        {
            // The text is read as one hex number and split as AARRGGBB. For example, "#FF0000"
            // becomes 0x00FF0000, which gives A=0, R=FF, G=0, B=0, a transparent red, whereas XAML
            // reads a six-digit #RRGGBB as opaque. A named color such as Red throws
            // FormatException here instead of resolving.
            var value = Convert.ToUInt32(text.Trim().TrimStart('#'), 16);
            return Color.FromArgb((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
        }

        internal void RaiseSuspending()
        {
            Suspending?.Invoke(this, new SuspendingEventArgs());
        }

        internal void RaiseResuming()
        {
            Resuming?.Invoke(this, null);
        }

        internal bool RaiseUnhandledException(Exception exception)
        {
            var args = new UnhandledExceptionEventArgs(exception);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }

    /// <summary>
    /// The host's side of the application's lifecycle (the phone's runtime, which has no such class in the
    /// app's reach): it raises launch, activation, suspend and resume, and routes an exception that reached
    /// the UI thread's loop to Application.UnhandledException (true when the app handled it).
    /// </summary>
    public static class ApplicationHost
    {
        /// <summary>
        /// Launch runs on the UI thread: the thread that calls it (with its SynchronizationContext) is
        /// the one the window's dispatcher posts to.
        /// </summary>
        public static void Launch(Application application, LaunchActivatedEventArgs args)
        {
            CoreWindow.GetForCurrentThread().Dispatcher.BindToCurrentThread();
            application.OnLaunched(args);
        }

        public static void Activate(Application application, IActivatedEventArgs args)
        {
            application.OnActivated(args);
        }

        public static void Suspend(Application application)
        {
            application.RaiseSuspending();
        }

        public static void Resume(Application application)
        {
            application.RaiseResuming();
        }

        /// <summary>
        /// The hardware Back button; true when the app took it (otherwise the phone leaves the app).
        /// </summary>
        public static bool PressBack()
        {
            return global::Windows.Phone.UI.Input.HardwareButtons.Press();
        }

        public static bool HandleException(Application application, Exception exception)
        {
            return application.RaiseUnhandledException(exception);
        }
    }

    public sealed class UnhandledExceptionEventArgs
    {
        public UnhandledExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }

        public string Message => Exception?.Message;

        public bool Handled { get; set; }
    }

    public delegate void UnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs e);

    public delegate void SuspendingEventHandler(object sender, SuspendingEventArgs e);
}

namespace Windows.UI.Xaml.Media
{
    public class CacheMode : DependencyObject
    {
    }

    public sealed class BitmapCache : CacheMode
    {
    }

    public class Transform : DependencyObject
    {
    }

    public sealed class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public sealed class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }

    public class ImageSource : DependencyObject
    {
    }

    public class Brush : DependencyObject
    {
        public double Opacity { get; set; } = 1;
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush()
        {
        }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public enum SweepDirection
    {
        Counterclockwise = 0,
        Clockwise = 1
    }

    public class Geometry : DependencyObject
    {
    }

    public class PathSegment : DependencyObject
    {
    }

    public sealed class LineSegment : PathSegment
    {
        public Point Point { get; set; }
    }

    public sealed class ArcSegment : PathSegment
    {
        public Point Point { get; set; }
        public Size Size { get; set; }
        public double RotationAngle { get; set; }
        public bool IsLargeArc { get; set; }
        public SweepDirection SweepDirection { get; set; }
    }

    public sealed class PathFigure : DependencyObject
    {
        public Point StartPoint { get; set; }
        public bool IsClosed { get; set; }
        public bool IsFilled { get; set; } = true;
        public IList<PathSegment> Segments { get; } = new List<PathSegment>();
    }

    public sealed class PathGeometry : Geometry
    {
        public IList<PathFigure> Figures { get; } = new List<PathFigure>();
    }
}

namespace Windows.UI.Xaml.Media.Animation
{
    public class NavigationTransitionInfo : DependencyObject
    {
    }
}

namespace Windows.UI.Xaml.Media.Imaging
{
    using global::Windows.Storage.Streams;

    public class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }

        public int PixelHeight { get; protected set; }

        /// <summary>
        /// Keeps the stream; images are not decoded here.
        /// </summary>
        public IAsyncAction SetSourceAsync(IRandomAccessStream streamSource)
        {
            // The stream is only kept, so PixelWidth and PixelHeight stay 0. In WinRT, setting a
            // source sets them to the decoded image's size.
            Source = streamSource;
            return AsyncOps.Done();
        }

        public void SetSource(IRandomAccessStream streamSource)
        {
            Source = streamSource;
        }

        internal IRandomAccessStream Source { get; private set; }
    }

    /// <summary>
    /// An image by its URI; it is never decoded or drawn here.
    /// </summary>
    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage()
        {
        }

        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }

    /// <summary>
    /// A bitmap with a BGRA pixel buffer of its size.
    /// </summary>
    public sealed class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            PixelBuffer = global::System.Runtime.InteropServices.WindowsRuntime.WindowsRuntimeBufferExtensions.AsBuffer(new byte[pixelWidth * pixelHeight * 4]);
        }

        public IBuffer PixelBuffer { get; }

        public void Invalidate()
        {
        }
    }

    /// <summary>
    /// Plain stand-in for rendering an element to pixels: nothing is drawn here, so the picture is blank (transparent
    /// BGRA pixels) at the element's size, one pixel per view pixel as on the stand-in's display.
    /// </summary>
    public sealed class RenderTargetBitmap : ImageSource
    {
        public int PixelWidth { get; private set; }

        public int PixelHeight { get; private set; }

        public IAsyncAction RenderAsync(UIElement element)
        {
            PixelWidth = (int)element.RenderSize.Width;
            PixelHeight = (int)element.RenderSize.Height;
            return AsyncOps.Done();
        }

        public IAsyncOperation<IBuffer> GetPixelsAsync()
        {
            return AsyncOps.Result<IBuffer>(global::Windows.Storage.Streams.Buffer.Of(new byte[PixelWidth * PixelHeight * 4]));
        }
    }
}

namespace Windows.UI.Xaml.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
        public Brush Stroke { get; set; }
        public double StrokeThickness { get; set; } = 1;
    }

    public sealed class Path : Shape
    {
        public Geometry Data { get; set; }
    }

    public sealed class Ellipse : Shape
    {
    }
}

namespace Windows.UI.Xaml.Input
{
    using global::Windows.System;

    public delegate void TappedEventHandler(object sender, TappedRoutedEventArgs e);

    public sealed class TappedRoutedEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public delegate void HoldingEventHandler(object sender, HoldingRoutedEventArgs e);

    public sealed class HoldingRoutedEventArgs : RoutedEventArgs
    {
    }

    public sealed class KeyRoutedEventArgs : RoutedEventArgs
    {
        public KeyRoutedEventArgs()
        {
        }

        public KeyRoutedEventArgs(VirtualKey key)
        {
            Key = key;
        }

        public VirtualKey Key { get; set; }

        public bool Handled { get; set; }
    }
}

namespace Windows.UI.Xaml.Data
{
    public struct LoadMoreItemsResult
    {
        public uint Count;
    }

    public interface ISupportIncrementalLoading
    {
        bool HasMoreItems { get; }
        IAsyncOperation<LoadMoreItemsResult> LoadMoreItemsAsync(uint count);
    }
}

namespace Windows.UI.Xaml.Controls
{
    public partial class Control : FrameworkElement
    {
        public FocusState FocusState { get; private set; }

        public bool IsEnabled { get; set; } = true;

        public bool IsTabStop { get; set; } = true;

        public ControlTemplate Template { get; set; }

        public bool IsTextScaleFactorEnabled { get; set; } = true;

        /// <summary>
        /// Takes focus when enabled and visible; the control that had it loses it.
        /// </summary>
        public bool Focus(FocusState value)
        {
            // Only IsEnabled and this control's own Visibility are checked. In WinRT, Focus also
            // fails for a control whose IsTabStop is false, and for one that is not in the shown
            // tree; neither is checked here.
            if (!IsEnabled || Visibility != Visibility.Visible)
                return false;
            var previous = Focused;
            Focused = this;
            FocusState = value;
            if (previous != this)
            {
                if (previous != null)
                {
                    previous.FocusState = FocusState.Unfocused;
                    previous.OnLostFocus(new RoutedEventArgs { OriginalSource = previous });
                }
                OnGotFocus(new RoutedEventArgs { OriginalSource = this });
            }
            return true;
        }
    }

    /// <summary>
    /// A control template from XAML markup: only its target type is kept, as nothing is drawn here.
    /// </summary>
    public sealed class ControlTemplate : DependencyObject
    {
        public string TargetType { get; set; }
    }

    public partial class ContentControl : Control
    {
        public object Content { get; set; }
    }

    public partial class Button : ContentControl
    {
    }

    public partial class TextBox : Control
    {
        private string _text = string.Empty;

        public string Text
        {
            get { return _text; }
            set
            {
                var old = _text;
                _text = value ?? string.Empty;
                if (old != _text)
                    OnTextChanged();
            }
        }

        public int SelectionStart { get; set; }

        public int SelectionLength { get; set; }

        public int MaxLength { get; set; }
    }

    public class UserControl : Control
    {
        private UIElement _content;

        public UIElement Content
        {
            get { return _content; }
            set
            {
                _content = value;
                if (value is FrameworkElement element)
                    element.Parent = this;
            }
        }
    }

    public sealed class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList<object> removedItems, IList<object> addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList<object> AddedItems { get; }

        public IList<object> RemovedItems { get; }
    }

    public sealed partial class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class Page : UserControl
    {
        public Frame Frame { get; internal set; }

        public NavigationCacheMode NavigationCacheMode { get; set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnNavigatingFrom(NavigatingCancelEventArgs e)
        {
        }
    }

    /// <summary>
    /// Navigates between pages and keeps the back and forward stacks. A page left keeps or drops its instance as its
    /// NavigationCacheMode then says: Required is kept whatever CacheSize, Enabled up to CacheSize pages (the oldest
    /// dropped first), Disabled is dropped; the next navigation to that page type gets the kept instance, else a new one.
    /// </summary>
    public class Frame : ContentControl
    {
        private readonly List<Page> _cached = new List<Page>();
        private object _parameter;
        private int _cacheSize = 10;

        public IList<PageStackEntry> BackStack { get; } = new List<PageStackEntry>();

        public IList<PageStackEntry> ForwardStack { get; } = new List<PageStackEntry>();

        public int BackStackDepth => BackStack.Count;

        public bool CanGoBack => BackStack.Count > 0;

        public bool CanGoForward => ForwardStack.Count > 0;

        public int CacheSize
        {
            get { return _cacheSize; }
            set
            {
                _cacheSize = value;
                var enabled = _cached.Where(p => p.NavigationCacheMode == NavigationCacheMode.Enabled).ToList();
                enabled.Take(Math.Max(0, enabled.Count - value)).ToList().ForEach(p => _cached.Remove(p));
            }
        }

        public Type CurrentSourcePageType { get; private set; }

        public Type SourcePageType
        {
            get { return CurrentSourcePageType; }
            set { Navigate(value); }
        }

        public event NavigatingCancelEventHandler Navigating;

        public event NavigatedEventHandler Navigated;

        public event NavigationFailedEventHandler NavigationFailed;

        public event NavigationStoppedEventHandler NavigationStopped;

        public bool Navigate(Type sourcePageType)
        {
            return Navigate(sourcePageType, null);
        }

        public bool Navigate(Type sourcePageType, object parameter)
        {
            if (sourcePageType == null)
                throw new ArgumentNullException(nameof(sourcePageType));
            if (!Go(sourcePageType, parameter, NavigationMode.New))
                return false;
            return true;
        }

        public void GoBack()
        {
            if (!CanGoBack)
                throw new InvalidOperationException("The frame has no page to go back to.");
            var entry = BackStack[BackStack.Count - 1];
            Go(entry.SourcePageType, entry.Parameter, NavigationMode.Back);
        }

        public void GoForward()
        {
            if (!CanGoForward)
                throw new InvalidOperationException("The frame has no page to go forward to.");
            var entry = ForwardStack[ForwardStack.Count - 1];
            Go(entry.SourcePageType, entry.Parameter, NavigationMode.Forward);
        }

        /// <summary>
        /// The page by its constructor; a plain page stand-in takes the elements it names as
        /// parameters, and each is made new, as the page's markup would make them.
        /// </summary>
        private static object CreatePage(Type type)
        {
            var constructor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).FirstOrDefault();
            return constructor?.Invoke(constructor.GetParameters().Select(p => Activator.CreateInstance(p.ParameterType)).ToArray());
        }

        private bool Go(Type type, object parameter, NavigationMode mode)
        {
            var navigating = new NavigatingCancelEventArgs(mode, type, parameter);
            (Content as Page)?.OnNavigatingFrom(navigating);
            Navigating?.Invoke(this, navigating);
            if (navigating.Cancel)
            {
                NavigationStopped?.Invoke(this, new NavigationEventArgs(Content, mode, parameter, type));
                return false;
            }

            object page;
            try
            {
                page = _cached.FirstOrDefault(p => p.GetType() == type) ?? CreatePage(type);
            }
            catch (Exception ex)
            {
                var failed = new NavigationFailedEventArgs(ex.InnerException ?? ex, type);
                NavigationFailed?.Invoke(this, failed);
                if (!failed.Handled)
                    throw;
                return false;
            }

            var previous = CurrentSourcePageType == null ? null : new PageStackEntry(CurrentSourcePageType, _parameter, null);
            switch (mode)
            {
                case NavigationMode.New:
                    if (previous != null)
                        BackStack.Add(previous);
                    ForwardStack.Clear();
                    break;
                case NavigationMode.Back:
                    BackStack.RemoveAt(BackStack.Count - 1);
                    if (previous != null)
                        ForwardStack.Add(previous);
                    break;
                case NavigationMode.Forward:
                    ForwardStack.RemoveAt(ForwardStack.Count - 1);
                    if (previous != null)
                        BackStack.Add(previous);
                    break;
            }

            var from = Content as Page;
            _cached.Remove(page as Page);
            if (from != null && from.NavigationCacheMode != NavigationCacheMode.Disabled)
            {
                _cached.RemoveAll(p => p.GetType() == from.GetType());
                _cached.Add(from);
                CacheSize = _cacheSize;
            }
            var args = new NavigationEventArgs(page, mode, parameter, type);
            from?.OnNavigatedFrom(args);
            Content = page;
            _parameter = parameter;
            CurrentSourcePageType = type;
            if (page is Page to)
                to.Frame = this;
            Navigated?.Invoke(this, args);
            (page as Page)?.OnNavigatedTo(args);
            // The page left leaves the shown tree, the new one enters it.
            from?.RaiseUnloaded();
            (page as FrameworkElement)?.RaiseLoaded();
            return true;
        }
    }
}

namespace Windows.UI.Xaml.Navigation
{
    public enum NavigationMode
    {
        New = 0,
        Back = 1,
        Forward = 2,
        Refresh = 3
    }

    public enum NavigationCacheMode
    {
        Disabled = 0,
        Required = 1,
        Enabled = 2
    }

    public sealed class PageStackEntry : DependencyObject
    {
        public PageStackEntry(Type sourcePageType, object parameter, Media.Animation.NavigationTransitionInfo navigationTransitionInfo)
        {
            // The transition info is dropped. WinRT's PageStackEntry keeps it and exposes it as
            // NavigationTransitionInfo.
            SourcePageType = sourcePageType;
            Parameter = parameter;
        }

        public Type SourcePageType { get; }

        public object Parameter { get; }
    }

    public sealed class NavigationEventArgs
    {
        public NavigationEventArgs(object content, NavigationMode navigationMode, object parameter, Type sourcePageType)
        {
            Content = content;
            NavigationMode = navigationMode;
            Parameter = parameter;
            SourcePageType = sourcePageType;
        }

        public object Content { get; }
        public NavigationMode NavigationMode { get; }
        public object Parameter { get; }
        public Type SourcePageType { get; }
        public Uri Uri { get; set; }
    }

    public sealed class NavigatingCancelEventArgs
    {
        public NavigatingCancelEventArgs(NavigationMode navigationMode, Type sourcePageType, object parameter)
        {
            NavigationMode = navigationMode;
            SourcePageType = sourcePageType;
            Parameter = parameter;
        }

        public bool Cancel { get; set; }
        public NavigationMode NavigationMode { get; }
        public Type SourcePageType { get; }
        public object Parameter { get; }
    }

    public sealed class NavigationFailedEventArgs
    {
        public NavigationFailedEventArgs(Exception exception, Type sourcePageType)
        {
            Exception = exception;
            SourcePageType = sourcePageType;
        }

        public Exception Exception { get; }
        public Type SourcePageType { get; }
        public bool Handled { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigatingCancelEventHandler(object sender, NavigatingCancelEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public delegate void NavigationStoppedEventHandler(object sender, NavigationEventArgs e);
}

namespace Windows.UI.Xaml.Controls.Maps
{
    using global::Windows.Devices.Geolocation;

    public sealed class MapInputEventArgs
    {
        public MapInputEventArgs(Geopoint location, Point position)
        {
            Location = location;
            Position = position;
        }

        public Geopoint Location { get; }
        public Point Position { get; }
    }

    /// <summary>
    /// A map view that keeps its centre, zoom and child elements (with their attached location and
    /// anchor) and converts between screen offsets and places by the Web Mercator projection. No
    /// tiles are drawn.
    /// </summary>
    public sealed class MapControl : Control
    {
        public MapControl()
        {
            // A fixed size is set so that ActualWidth and ActualHeight, and with them the screen
            // centre used by the offset conversions, are not 0 without layout. A WinRT MapControl
            // gets its size from layout instead.
            Width = 480;
            Height = 800;
            Center = new Geopoint(new BasicGeoposition());
            ZoomLevel = 10;
        }

        public Geopoint Center { get; set; }

        public double ZoomLevel { get; set; }

        public IList<DependencyObject> Children { get; } = new List<DependencyObject>();

        public static void SetLocation(DependencyObject element, Geopoint value)
        {
            element.SetAttached("MapControl.Location", value);
        }

        public static Geopoint GetLocation(DependencyObject element)
        {
            return element.GetAttached("MapControl.Location") as Geopoint;
        }

        public static void SetNormalizedAnchorPoint(DependencyObject element, Point value)
        {
            element.SetAttached("MapControl.NormalizedAnchorPoint", value);
        }

        public static Point GetNormalizedAnchorPoint(DependencyObject element)
        {
            var value = element.GetAttached("MapControl.NormalizedAnchorPoint");
            return value is Point ? (Point)value : new Point();
        }

        public IAsyncOperation<bool> TrySetViewAsync(Geopoint center)
        {
            // The view changes at once, with no animation and no clamping of the zoom, and the
            // result is always true. In WinRT, the operation can report false when the view change
            // does not complete.
            Center = center;
            return AsyncOps.Result(true);
        }

        public IAsyncOperation<bool> TrySetViewAsync(Geopoint center, double? zoomLevel)
        {
            Center = center;
            if (zoomLevel.HasValue)
                ZoomLevel = zoomLevel.Value;
            return AsyncOps.Result(true);
        }

        private double WorldSize => 256 * Math.Pow(2, ZoomLevel);

        private static double ToX(double longitude, double world)
        {
            return (longitude + 180) / 360 * world;
        }

        private static double ToY(double latitude, double world)
        {
            var sin = Math.Sin(latitude * Math.PI / 180);
            return (0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI)) * world;
        }

        public void GetLocationFromOffset(Point offset, out Geopoint location)
        {
            var world = WorldSize;
            var x = ToX(Center.Position.Longitude, world) + offset.X - ActualWidth / 2;
            var y = ToY(Center.Position.Latitude, world) + offset.Y - ActualHeight / 2;
            var longitude = x / world * 360 - 180;
            var n = Math.PI - 2 * Math.PI * y / world;
            var latitude = 180 / Math.PI * Math.Atan(Math.Sinh(n));
            location = new Geopoint(new BasicGeoposition { Latitude = latitude, Longitude = longitude });
        }

        public void GetOffsetFromLocation(Geopoint location, out Point offset)
        {
            var world = WorldSize;
            offset = new Point(
                ToX(location.Position.Longitude, world) - ToX(Center.Position.Longitude, world) + ActualWidth / 2,
                ToY(location.Position.Latitude, world) - ToY(Center.Position.Latitude, world) + ActualHeight / 2);
        }
    }
}
