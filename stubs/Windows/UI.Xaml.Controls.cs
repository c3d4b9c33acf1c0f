// Stand-in for the WinRT XAML element classes that the app's code-behind builds on (Windows.UI.Xaml and its
// Controls, Controls.Primitives, Data, Documents, Input, Media, Media.Animation, Automation.Peers, and
// Windows.UI.ViewManagement's ApplicationView): dependency properties with their change callbacks, panels, text,
// inputs, lists, pickers, flyouts, dialogs and storyboards. Elements hold their properties and raise their events;
// nothing is drawn or laid out. A storyboard sets its animations' final values when it begins and raises Completed
// once its duration has passed. The host's touch input is stood in for by the automation peers
// (ButtonAutomationPeer.Invoke), ListViewBase.ClickItem and HoldItem, MenuFlyoutItem.Tap and UIElement.RaiseTapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;

namespace Windows.UI.Xaml
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null)
        {
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; }
        public PropertyChangedCallback PropertyChangedCallback { get; }
    }

    /// <summary>
    /// A registered property: its value lives in each object, its default and change callback here.
    /// </summary>
    public sealed class DependencyProperty
    {
        private DependencyProperty(string name, Type propertyType, PropertyMetadata metadata)
        {
            Name = name;
            PropertyType = propertyType;
            Metadata = metadata ?? new PropertyMetadata(null);
        }

        public static object UnsetValue { get; } = new object();

        internal string Name { get; }
        internal Type PropertyType { get; }
        internal PropertyMetadata Metadata { get; }

        internal object DefaultValue => Metadata.DefaultValue ??
            (PropertyType.IsValueType && PropertyType != typeof(object) ? Activator.CreateInstance(PropertyType) : null);

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(name, propertyType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(name, propertyType, defaultMetadata);
        }
    }

    public delegate void DependencyPropertyChangedCallback(DependencyObject sender, DependencyProperty dp);

    public partial class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();
        private readonly List<KeyValuePair<DependencyProperty, DependencyPropertyChangedCallback>> _watchers =
            new List<KeyValuePair<DependencyProperty, DependencyPropertyChangedCallback>>();

        /// <summary>
        /// What a binding to this object's property listens to: the callback runs after each change.
        /// </summary>
        public long RegisterPropertyChangedCallback(DependencyProperty dp, DependencyPropertyChangedCallback callback)
        {
            _watchers.Add(new KeyValuePair<DependencyProperty, DependencyPropertyChangedCallback>(dp, callback));
            return _watchers.Count;
        }

        private void Changed(DependencyProperty dp, object old, object value)
        {
            dp.Metadata.PropertyChangedCallback?.Invoke(this, new DependencyPropertyChangedEventArgs(dp, old, value));
            foreach (var watcher in _watchers.Where(w => w.Key == dp).ToList())
                watcher.Value(this, dp);
        }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return _values.TryGetValue(dp, out value) ? value : dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            var old = GetValue(dp);
            _values[dp] = value;
            if (!Equals(old, value))
                Changed(dp, old, value);
        }

        public void ClearValue(DependencyProperty dp)
        {
            var old = GetValue(dp);
            _values.Remove(dp);
            if (!Equals(old, dp.DefaultValue))
                Changed(dp, old, dp.DefaultValue);
        }
    }

    public sealed class SizeChangedEventArgs : RoutedEventArgs
    {
        public Size NewSize { get; set; }
        public Size PreviousSize { get; set; }
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public enum HorizontalAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Stretch = 3
    }

    public enum VerticalAlignment
    {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Stretch = 3
    }

    public enum TextWrapping
    {
        NoWrap = 1,
        Wrap = 2,
        WrapWholeWords = 3
    }

    public sealed class Setter
    {
        public object Property { get; set; }
        public object Value { get; set; }
    }

    public sealed class Style
    {
        public Style()
        {
        }

        public Style(Type targetType)
        {
            TargetType = targetType;
        }

        public Type TargetType { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    /// <summary>
    /// A template from XAML: LoadContent builds its elements with the factory the generated part gives.
    /// </summary>
    public class DataTemplate : DependencyObject
    {
        private readonly Func<DependencyObject> _build;

        public DataTemplate()
        {
        }

        public DataTemplate(Func<DependencyObject> build)
        {
            _build = build;
        }

        public DependencyObject LoadContent()
        {
            return _build?.Invoke();
        }
    }

    /// <summary>
    /// The children of a panel: an element added gets the panel as its parent.
    /// </summary>
    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement _owner;

        public UIElementCollection()
        {
        }

        internal UIElementCollection(FrameworkElement owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            if (item is FrameworkElement element && _owner != null)
                element.Parent = _owner;
        }

        protected override void SetItem(int index, UIElement item)
        {
            base.SetItem(index, item);
            if (item is FrameworkElement element && _owner != null)
                element.Parent = _owner;
        }
    }

    public partial class UIElement
    {
        /// <summary>
        /// RenderSize comes only from an explicit Width and Height, and is 0 on each side left as
        /// NaN. In WinRT it is the size set by the last arrange pass, and DesiredSize is the result
        /// of Measure; here both follow the set sizes.
        /// </summary>
        public Size RenderSize => new Size(
            double.IsNaN((this as FrameworkElement)?.Width ?? double.NaN) ? 0 : ((FrameworkElement)this).Width,
            double.IsNaN((this as FrameworkElement)?.Height ?? double.NaN) ? 0 : ((FrameworkElement)this).Height);

        public event RoutedEventHandler GotFocus;

        public event Input.KeyEventHandler KeyDown;

        public event Input.PointerEventHandler PointerPressed;

        public event Input.PointerEventHandler PointerReleased;

        public event Input.PointerEventHandler PointerMoved;

        public Size DesiredSize => RenderSize;

        /// <summary>
        /// UpdateLayout does nothing in this stub. In WinRT it runs a synchronous layout pass so
        /// that sizes are current. Here neither sizes nor LayoutUpdated nor SizeChanged ever change
        /// because of it.
        /// </summary>
        public void UpdateLayout()
        {
        }

        /// <summary>
        /// CapturePointer always reports success and records nothing here. In WinRT it returns
        /// false when the pointer cannot be captured, for instance when it is not pressed.
        /// </summary>
        public bool CapturePointer(Input.Pointer value)
        {
            return true;
        }

        public void ReleasePointerCapture(Input.Pointer value)
        {
        }


        public event RoutedEventHandler LostFocus;

        protected void RaiseGotFocus(RoutedEventArgs e)
        {
            GotFocus?.Invoke(this, e);
        }

        protected void RaiseLostFocus(RoutedEventArgs e)
        {
            LostFocus?.Invoke(this, e);
        }
    }

    public partial class FrameworkElement
    {
        public Style Style { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Stretch;

        public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Stretch;

        public double MaxHeight { get; set; } = double.PositiveInfinity;

        public event EventHandler<object> LayoutUpdated;

        public event SizeChangedEventHandler SizeChanged;

        /// <summary>
        /// The names of the element's XAML (its x:Name entries, registered by the generated part).
        /// </summary>
        internal Dictionary<string, object> NameScope { get; } = new Dictionary<string, object>();

        public object FindName(string name)
        {
            object value;
            return NameScope.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// The host's part: the element, and then each element below it, enters or leaves the shown tree.
        /// </summary>
        public void RaiseLoaded()
        {
            Loaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(this); i++)
                (VisualTreeHelper.GetChild(this, i) as FrameworkElement)?.RaiseLoaded();
        }

        public void RaiseUnloaded()
        {
            Unloaded?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(this); i++)
                (VisualTreeHelper.GetChild(this, i) as FrameworkElement)?.RaiseUnloaded();
        }

        /// <summary>
        /// Registers a named element of the XAML, as the XAML loader does for each x:Name.
        /// </summary>
        public void RegisterName(string name, object scopedElement)
        {
            NameScope[name] = scopedElement;
            if (scopedElement is FrameworkElement element && element.Name == null)
                element.Name = name;
        }
    }
}

namespace Windows.UI.Xaml.Documents
{
    public abstract class Inline : DependencyObject
    {
    }

    public sealed class Run : Inline
    {
        public string Text { get; set; } = string.Empty;

        public global::Windows.UI.Xaml.Media.Brush Foreground { get; set; }
    }
}

namespace Windows.UI.Xaml.Data
{
    public interface ICollectionView : IEnumerable
    {
        IList<object> CollectionGroups { get; }
    }

    /// <summary>
    /// A view over its Source: grouped, the source's items are the groups and the view lists their items.
    /// </summary>
    public sealed class CollectionViewSource : DependencyObject
    {
        private sealed class CollectionView : ICollectionView
        {
            private readonly CollectionViewSource _owner;

            public CollectionView(CollectionViewSource owner)
            {
                _owner = owner;
            }

            public IList<object> CollectionGroups =>
                _owner.IsSourceGrouped ? (_owner.Source as IEnumerable)?.Cast<object>().ToList() ?? new List<object>() : null;

            public IEnumerator GetEnumerator()
            {
                var source = (_owner.Source as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();
                if (_owner.IsSourceGrouped)
                    source = source.SelectMany(g => (g as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>());
                return source.GetEnumerator();
            }
        }

        public CollectionViewSource()
        {
            View = new CollectionView(this);
        }

        public object Source { get; set; }

        public bool IsSourceGrouped { get; set; }

        public ICollectionView View { get; }
    }
}

namespace Windows.UI.Xaml.Controls
{
    using global::Windows.UI.Xaml.Documents;

    public enum Orientation
    {
        Vertical = 0,
        Horizontal = 1
    }

    public partial class Control
    {
        /// <summary>
        /// The control that has the focus.
        /// </summary>
        private static Control Focused { get; set; }

        protected object DefaultStyleKey { get; set; }

        public Brush Foreground { get; set; }

        public Brush Background { get; set; }

        public double FontSize { get; set; } = 15;

        public HorizontalAlignment HorizontalContentAlignment { get; set; } = HorizontalAlignment.Left;

        public VerticalAlignment VerticalContentAlignment { get; set; } = VerticalAlignment.Top;

        /// <summary>
        /// Control templates are not loaded: no template is applied and no part is found.
        /// </summary>
        protected virtual void OnApplyTemplate()
        {
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            return null;
        }

        protected virtual void OnGotFocus(RoutedEventArgs e)
        {
            RaiseGotFocus(e);
        }

        protected virtual void OnLostFocus(RoutedEventArgs e)
        {
            RaiseLostFocus(e);
        }
    }

    public partial class ContentControl
    {
        public DataTemplate ContentTemplate { get; set; }
    }

    public sealed class ContentPresenter : FrameworkElement
    {
        public object Content { get; set; }

        public DataTemplate ContentTemplate { get; set; }
    }

    public partial class Button
    {
        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            if (IsEnabled)
                Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public sealed class TextChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);

    public partial class TextBox
    {
        public event TextChangedEventHandler TextChanged;

        public TextWrapping TextWrapping { get; set; } = TextWrapping.NoWrap;

        public object Header { get; set; }

        public event RoutedEventHandler SelectionChanged;

        public void Select(int start, int length)
        {
            SelectionStart = start;
            SelectionLength = length;
            SelectionChanged?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }

        private void OnTextChanged()
        {
            TextChanged?.Invoke(this, new TextChangedEventArgs { OriginalSource = this });
        }
    }

    public sealed class PasswordBox : Control
    {
        private string _password = string.Empty;

        public string Password
        {
            get { return _password; }
            set
            {
                var old = _password;
                _password = value ?? string.Empty;
                if (old != _password)
                    PasswordChanged?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
            }
        }

        public event RoutedEventHandler PasswordChanged;
    }

    public class TextBlock : FrameworkElement
    {
        private string _text = string.Empty;

        public string Text
        {
            get { return _text.Length > 0 || Inlines.Count == 0 ? _text : string.Concat(Inlines.OfType<Run>().Select(r => r.Text)); }
            set { _text = value ?? string.Empty; }
        }

        public IList<Inline> Inlines { get; } = new List<Inline>();

        public Brush Foreground { get; set; }

        public TextWrapping TextWrapping { get; set; } = TextWrapping.NoWrap;

        public double FontSize { get; set; } = 15;
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; }

        public Brush Background { get; set; }
    }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }
    }

    public class Canvas : Panel
    {
        public static void SetLeft(UIElement element, double length)
        {
            element.SetAttached("Canvas.Left", length);
        }

        public static void SetTop(UIElement element, double length)
        {
            element.SetAttached("Canvas.Top", length);
        }
    }

    public class Grid : Panel
    {
        public static void SetRow(FrameworkElement element, int value)
        {
            element.SetAttached("Grid.Row", value);
        }

        public static void SetColumn(FrameworkElement element, int value)
        {
            element.SetAttached("Grid.Column", value);
        }

    }

    public sealed class ProgressRing : Control
    {
        public bool IsActive { get; set; }
    }

    public sealed class ItemClickEventArgs : RoutedEventArgs
    {
        public object ClickedItem { get; internal set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class ItemsControl : Control
    {
        public object ItemsSource { get; set; }

        public IList<object> Items { get; } = new List<object>();

        public DataTemplate ItemTemplate { get; set; }

        /// <summary>
        /// What the control shows: its ItemsSource, else its Items.
        /// </summary>
        public IEnumerable<object> ShownItems => (ItemsSource as IEnumerable)?.Cast<object>() ?? Items;
    }

    public class Selector : ItemsControl
    {
        private object _selectedItem;

        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (Equals(_selectedItem, value))
                    return;
                var removed = _selectedItem == null ? new List<object>() : new List<object> { _selectedItem };
                _selectedItem = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(removed,
                    value == null ? new List<object>() : new List<object> { value }) { OriginalSource = this });
            }
        }

        public int SelectedIndex
        {
            get { return ShownItems.ToList().IndexOf(SelectedItem); }
            set { SelectedItem = value < 0 ? null : ShownItems.ElementAtOrDefault(value); }
        }

        public event SelectionChangedEventHandler SelectionChanged;
    }

    public sealed class ScrollViewer : ContentControl
    {
        public double VerticalOffset { get; set; }
    }

    public class ListViewBase : Selector
    {
        public ScrollViewer ScrollViewer { get; } = new ScrollViewer();

        /// <summary>
        /// ScrollIntoView does nothing in this stub. WinRT scrolls the list until the item is
        /// shown. The ScrollViewer's VerticalOffset is never moved by it.
        /// </summary>
        public void ScrollIntoView(object item)
        {
        }

        public bool IsItemClickEnabled { get; set; }

        public ListViewSelectionMode SelectionMode { get; set; } = ListViewSelectionMode.Single;

        public event ItemClickEventHandler ItemClick;

        /// <summary>
        /// The host's touch: a tap on a shown item raises ItemClick when item clicks are enabled.
        /// </summary>
        public void ClickItem(object item)
        {
            if (IsItemClickEnabled)
                ItemClick?.Invoke(this, new ItemClickEventArgs { ClickedItem = item, OriginalSource = this });
        }

        /// <summary>
        /// The host's touch: a finger held on a shown item raises Holding on the element showing it (the item is its
        /// DataContext), which bubbles up to the list.
        /// </summary>
        public void HoldItem(object item)
        {
            RaiseHolding(new ContentControl { DataContext = item, Content = item });
        }
    }

    public class ListView : ListViewBase
    {
    }

    public class GridView : ListViewBase
    {
    }
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    public enum FlyoutPlacementMode
    {
        Top = 0,
        Bottom = 1,
        Left = 2,
        Right = 3,
        Full = 4
    }

    /// <summary>
    /// A flyout: ShowAt opens it beside an element (the open one is Open, for the host to read), Hide closes it.
    /// </summary>
    public abstract class FlyoutBase : DependencyObject
    {
        public static FlyoutBase Open { get; private set; }

        public FlyoutPlacementMode Placement { get; set; }

        public FrameworkElement Target { get; private set; }

        public event EventHandler<object> Opened;

        public event EventHandler<object> Closed;

        public void ShowAt(FrameworkElement placementTarget)
        {
            Target = placementTarget;
            Open = this;
            Opened?.Invoke(this, null);
        }

        public void Hide()
        {
            if (Open == this)
                Open = null;
            Closed?.Invoke(this, null);
        }

    }
}

namespace Windows.UI.Xaml.Controls
{
    public class MenuFlyoutItemBase : Control
    {
    }

    public class MenuFlyoutItem : MenuFlyoutItemBase
    {
        public string Text { get; set; }

        public event RoutedEventHandler Click;

        /// <summary>
        /// The host's touch: a tap on the item closes its flyout and raises Click.
        /// </summary>
        public void Tap()
        {
            (Primitives.FlyoutBase.Open as MenuFlyout)?.Hide();
            Click?.Invoke(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public sealed class MenuFlyoutPresenter : ItemsControl
    {
    }

    public sealed class MenuFlyout : Primitives.FlyoutBase
    {
        public IList<MenuFlyoutItemBase> Items { get; } = new List<MenuFlyoutItemBase>();

        public Style MenuFlyoutPresenterStyle { get; set; }
    }
}

namespace Windows.UI.Xaml.Media
{
    using global::Windows.UI.Xaml.Controls;

    /// <summary>
    /// Walks the element tree the XAML built: a panel's children, a user control's, content control's or
    /// border's content.
    /// </summary>
    public static class VisualTreeHelper
    {
        /// <summary>
        /// With no templates applied, an element's children here are its logical content: a panel's
        /// Children, or the Content or Child. In WinRT the visual children of a templated control
        /// are the root elements of its template, not its content directly.
        /// </summary>
        private static IList<DependencyObject> Children(DependencyObject reference)
        {
            switch (reference)
            {
                case Panel panel:
                    return panel.Children.Cast<DependencyObject>().ToList();
                case UserControl userControl:
                    return userControl.Content == null ? new List<DependencyObject>() : new List<DependencyObject> { userControl.Content };
                case ContentControl contentControl:
                    return contentControl.Content is UIElement content ? new List<DependencyObject> { content } : new List<DependencyObject>();
                case Border border:
                    return border.Child == null ? new List<DependencyObject>() : new List<DependencyObject> { border.Child };
                case Windows.UI.Xaml.Controls.Maps.MapControl map:
                    return map.Children.ToList();
                default:
                    return new List<DependencyObject>();
            }
        }

        public static int GetChildrenCount(DependencyObject reference)
        {
            return Children(reference).Count;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            return Children(reference)[childIndex];
        }

        public static DependencyObject GetParent(DependencyObject reference)
        {
            return (reference as FrameworkElement)?.Parent;
        }
    }

    public sealed class RectangleGeometry : Geometry
    {
        public Rect Rect { get; set; }
    }
}

namespace Windows.UI.Xaml.Input
{
    public sealed class Pointer
    {
        public uint PointerId { get; set; }

        public bool IsInContact { get; set; }
    }

    public sealed class PointerPoint
    {
        public PointerPoint(Point position)
        {
            Position = position;
        }

        public Point Position { get; }
    }

    /// <summary>
    /// A touch on an element at a position relative to the element.
    /// </summary>
    public sealed class PointerRoutedEventArgs : RoutedEventArgs
    {
        private readonly Point _position;

        public PointerRoutedEventArgs(Point position)
        {
            _position = position;
        }

        public Pointer Pointer { get; } = new Pointer();

        public bool Handled { get; set; }

        /// <summary>
        /// The relativeTo argument is ignored. The point is always the position given to the
        /// constructor. In WinRT the position is converted into the coordinates of the element
        /// passed.
        /// </summary>
        public PointerPoint GetCurrentPoint(UIElement relativeTo)
        {
            return new PointerPoint(_position);
        }
    }

    public delegate void PointerEventHandler(object sender, PointerRoutedEventArgs e);

    public delegate void KeyEventHandler(object sender, KeyRoutedEventArgs e);
}

namespace Windows.UI.Xaml.Controls.Primitives
{
    public sealed class RangeBaseValueChangedEventArgs : RoutedEventArgs
    {
        internal RangeBaseValueChangedEventArgs(double oldValue, double newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public double OldValue { get; }
        public double NewValue { get; }
    }

    public delegate void RangeBaseValueChangedEventHandler(object sender, RangeBaseValueChangedEventArgs e);

    public class RangeBase : Control
    {
        private double _value;

        public double Minimum { get; set; }

        public double Maximum { get; set; } = 1;

        /// <summary>
        /// Kept between Minimum and Maximum; a change raises ValueChanged.
        /// </summary>
        public double Value
        {
            get { return _value; }
            set
            {
                var old = _value;
                _value = Math.Max(Minimum, Math.Min(Maximum, value));
                if (old != _value)
                    OnValueChanged(old, _value);
            }
        }

        public event RangeBaseValueChangedEventHandler ValueChanged;

        protected virtual void OnValueChanged(double oldValue, double newValue)
        {
            ValueChanged?.Invoke(this, new RangeBaseValueChangedEventArgs(oldValue, newValue) { OriginalSource = this });
        }
    }

    public class ToggleButton : ContentControl
    {
        private bool? _isChecked = false;

        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                    return;
                _isChecked = value;
                var args = new RoutedEventArgs { OriginalSource = this };
                if (value == true)
                    Checked?.Invoke(this, args);
                else if (value == false)
                    Unchecked?.Invoke(this, args);
            }
        }

        public event RoutedEventHandler Checked;

        public event RoutedEventHandler Unchecked;
    }
}

namespace Windows.UI.Xaml.Controls
{
    public enum ListViewSelectionMode
    {
        None = 0,
        Single = 1,
        Multiple = 2,
        Extended = 3
    }

    /// <summary>
    /// Slider inherits RangeBase's Maximum of 1 in this stub. A WinRT Slider defaults to a Maximum
    /// of 100, so unset ranges differ.
    /// </summary>
    public class Slider : Primitives.RangeBase
    {
    }

    public sealed class DatePickerValueChangedEventArgs
    {
        internal DatePickerValueChangedEventArgs(DateTimeOffset oldDate, DateTimeOffset newDate)
        {
            OldDate = oldDate;
            NewDate = newDate;
        }

        public DateTimeOffset OldDate { get; }
        public DateTimeOffset NewDate { get; }
    }

    /// <summary>
    /// A date chosen by the user; a change raises DateChanged.
    /// </summary>
    public class DatePicker : Control
    {
        private DateTimeOffset _date = DateTimeOffset.Now;

        public DateTimeOffset Date
        {
            get { return _date; }
            set
            {
                var old = _date;
                _date = value;
                if (old != value)
                    DateChanged?.Invoke(this, new DatePickerValueChangedEventArgs(old, value));
            }
        }

        public DateTimeOffset MinYear { get; set; } = DateTimeOffset.MinValue;

        public DateTimeOffset MaxYear { get; set; } = DateTimeOffset.MaxValue;

        public event EventHandler<DatePickerValueChangedEventArgs> DateChanged;
    }

    public class CheckBox : Primitives.ToggleButton
    {
    }

    public class HyperlinkButton : Button
    {
        public Uri NavigateUri { get; set; }
    }

    public class Border : FrameworkElement
    {
        private UIElement _child;

        public UIElement Child
        {
            get { return _child; }
            set
            {
                _child = value;
                if (value is FrameworkElement element)
                    element.Parent = this;
            }
        }

    }

    public sealed class SymbolIcon : FrameworkElement
    {
        public string Symbol { get; set; }
    }

    public enum ContentDialogResult
    {
        None = 0,
        Primary = 1,
        Secondary = 2
    }

    public sealed class ContentDialogClosedEventArgs
    {
        internal ContentDialogClosedEventArgs(ContentDialogResult result)
        {
            Result = result;
        }

        public ContentDialogResult Result { get; }
    }

    /// <summary>
    /// A dialog over the page: ShowAsync opens it (the open one is Open, for the host to read) and completes
    /// when Hide closes it.
    /// </summary>
    public class ContentDialog : ContentControl
    {
        private TaskCompletionSource<ContentDialogResult> _shown;

        public static ContentDialog Open { get; private set; }

        public event global::Windows.Foundation.TypedEventHandler<ContentDialog, ContentDialogClosedEventArgs> Closed;

        /// <summary>
        /// Opening a second dialog here only replaces Open, and the earlier dialog's task stays
        /// pending. In WinRT, ShowAsync throws while another ContentDialog is already open.
        /// </summary>
        public IAsyncOperation<ContentDialogResult> ShowAsync()
        {
            _shown = new TaskCompletionSource<ContentDialogResult>();
            Open = this;
            return AsyncOps.From(_shown.Task);
        }

        public void Hide()
        {
            if (Open == this)
                Open = null;
            Closed?.Invoke(this, new ContentDialogClosedEventArgs(ContentDialogResult.None));
            _shown?.TrySetResult(ContentDialogResult.None);
        }
    }
}

namespace Windows.UI.ViewManagement
{
    /// <summary>
    /// The app's view: its visible bounds are the whole 480x800 window (no keyboard or system tray covers it).
    /// </summary>
    public sealed class ApplicationView
    {
        private static readonly ApplicationView Instance = new ApplicationView();

        public static ApplicationView GetForCurrentView()
        {
            return Instance;
        }

        public Rect VisibleBounds => new Rect(0, 0, 480, 800);

        /// <summary>
        /// VisibleBoundsChanged is never raised in this stub, because the bounds are fixed. In
        /// WinRT it fires when a keyboard, tray or window resize changes the visible area.
        /// </summary>
        public event global::Windows.Foundation.TypedEventHandler<ApplicationView, object> VisibleBoundsChanged;
    }
}

namespace Windows.UI.Xaml.Automation.Peers
{
    using global::Windows.UI.Xaml.Automation.Provider;

    public class AutomationPeer
    {
    }

    /// <summary>
    /// Invokes a button as a tap does.
    /// </summary>
    public class ButtonAutomationPeer : AutomationPeer, IInvokeProvider
    {
        private readonly Button _owner;

        public ButtonAutomationPeer(Button owner)
        {
            _owner = owner;
        }

        public void Invoke()
        {
            _owner.OnClick();
        }
    }
}

namespace Windows.UI.Xaml.Automation.Provider
{
    public interface IInvokeProvider
    {
        void Invoke();
    }
}

namespace Windows.UI.Xaml.Media.Animation
{
    public struct KeyTime
    {
        public TimeSpan TimeSpan { get; set; }

        public static KeyTime FromTimeSpan(TimeSpan timeSpan)
        {
            return new KeyTime { TimeSpan = timeSpan };
        }

        public static implicit operator KeyTime(TimeSpan timeSpan)
        {
            return FromTimeSpan(timeSpan);
        }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan)
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; }

        public static implicit operator Duration(TimeSpan timeSpan)
        {
            return new Duration(timeSpan);
        }
    }

    public enum EasingMode
    {
        EaseOut = 0,
        EaseIn = 1,
        EaseInOut = 2
    }

    public enum ClockState
    {
        Active = 0,
        Filling = 1,
        Stopped = 2
    }

    public abstract class EasingFunctionBase : DependencyObject
    {
        public EasingMode EasingMode { get; set; }
    }

    public sealed class QuadraticEase : EasingFunctionBase
    {
    }

    public sealed class CubicEase : EasingFunctionBase
    {
    }

    public abstract class Timeline : DependencyObject
    {
        public Duration? Duration { get; set; }

        public TimeSpan? BeginTime { get; set; }

        /// <summary>
        /// An unset Duration counts as zero here. In WinRT an animation's unset Duration is
        /// Automatic, which is one second for a DoubleAnimation, so Completed comes sooner here.
        /// </summary>
        internal virtual TimeSpan Length => (BeginTime ?? TimeSpan.Zero) + (Duration?.TimeSpan ?? TimeSpan.Zero);

        /// <summary>
        /// The value the animation leaves on its target, or UnsetValue when it leaves none.
        /// </summary>
        internal virtual object FinalValue => DependencyProperty.UnsetValue;
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
        public EasingFunctionBase EasingFunction { get; set; }

        internal override object FinalValue => To.HasValue ? (object)To.Value : DependencyProperty.UnsetValue;
    }

    public sealed class DiscreteObjectKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }
        public object Value { get; set; }
    }

    public sealed class ObjectAnimationUsingKeyFrames : Timeline
    {
        public IList<DiscreteObjectKeyFrame> KeyFrames { get; } = new List<DiscreteObjectKeyFrame>();

        internal override TimeSpan Length =>
            KeyFrames.Select(k => k.KeyTime.TimeSpan).DefaultIfEmpty(TimeSpan.Zero).Max() + (BeginTime ?? TimeSpan.Zero);

        internal override object FinalValue =>
            KeyFrames.Count == 0 ? DependencyProperty.UnsetValue : KeyFrames.OrderBy(k => k.KeyTime.TimeSpan).Last().Value;
    }

    public sealed class EasingDoubleKeyFrame : DependencyObject
    {
        public KeyTime KeyTime { get; set; }
        public double Value { get; set; }
        public EasingFunctionBase EasingFunction { get; set; }
    }

    public sealed class DoubleAnimationUsingKeyFrames : Timeline
    {
        public IList<EasingDoubleKeyFrame> KeyFrames { get; } = new List<EasingDoubleKeyFrame>();

        internal override TimeSpan Length =>
            KeyFrames.Select(k => k.KeyTime.TimeSpan).DefaultIfEmpty(TimeSpan.Zero).Max() + (BeginTime ?? TimeSpan.Zero);

        internal override object FinalValue =>
            KeyFrames.Count == 0 ? DependencyProperty.UnsetValue : KeyFrames.OrderBy(k => k.KeyTime.TimeSpan).Last().Value;
    }

    /// <summary>
    /// Begin sets each animated property of its target (a path such as "(UIElement.RenderTransform).(RotateTransform.Angle)"
    /// is followed from the target) to the animation's final value (nothing moves in between) and raises Completed, on
    /// the thread that began it, once the longest animation's time has passed; Pause holds Completed back, Stop puts
    /// the values back.
    /// </summary>
    public sealed class Storyboard : Timeline
    {
        private readonly List<Action> _undo = new List<Action>();
        private int _run;
        private ClockState _state = ClockState.Stopped;

        public IList<Timeline> Children { get; } = new List<Timeline>();

        public event EventHandler<object> Completed;

        public static void SetTarget(Timeline timeline, DependencyObject target)
        {
            timeline.SetAttached("Storyboard.Target", target);
        }

        public static void SetTargetProperty(Timeline element, string path)
        {
            element.SetAttached("Storyboard.TargetProperty", path);
        }

        public static string GetTargetProperty(Timeline element)
        {
            return element.GetAttached("Storyboard.TargetProperty") as string;
        }

        public void Begin()
        {
            foreach (var child in Children)
            {
                var target = child.GetAttached("Storyboard.Target");
                var names = (GetTargetProperty(child) ?? string.Empty).Split(new[] { ")." }, StringSplitOptions.None)
                    .Select(step => step.Trim('(', ')').Split('.').Last()).ToList();
                for (var i = 0; i < names.Count - 1; i++)
                    target = target?.GetType().GetProperty(names[i])?.GetValue(target);
                var property = target?.GetType().GetProperty(names.Last());
                var value = child.FinalValue;
                if (property == null || value == DependencyProperty.UnsetValue)
                    continue;
                var old = property.GetValue(target);
                property.SetValue(target, value);
                _undo.Add(() => property.SetValue(target, old));
            }

            var run = ++_run;
            _state = ClockState.Active;
            var length = Children.Select(c => c.Length).DefaultIfEmpty(TimeSpan.Zero).Max();
            var context = SynchronizationContext.Current;
            Task.Delay(length).ContinueWith(_ =>
            {
                if (context != null)
                    context.Post(s => RaiseCompleted(run), null);
                else
                    RaiseCompleted(run);
            });
        }

        public void Pause()
        {
            _run++;
        }

        public ClockState GetCurrentState()
        {
            return _state;
        }

        public void Stop()
        {
            _run++;
            _state = ClockState.Stopped;
            for (var i = _undo.Count - 1; i >= 0; i--)
                _undo[i]();
            _undo.Clear();
        }

        private void RaiseCompleted(int run)
        {
            if (run != _run)
                return;
            _state = ClockState.Filling;
            Completed?.Invoke(this, null);
        }
    }
}

namespace Windows.UI.Xaml
{
    public sealed partial class VisualState
    {
        public Storyboard Storyboard { get; set; }
    }
}
