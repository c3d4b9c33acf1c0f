// Stand-in for WinRTXamlToolkit.Controls.Extensions (WinRT XAML Toolkit): the scroll viewer of a list and a scroll
// to an offset. Nothing is laid out here, so the offset is only kept.
using System.Threading.Tasks;
using Windows.UI.Xaml.Controls;

namespace WinRTXamlToolkit.Controls.Extensions
{
    public static class ListViewExtensions
    {
        public static ScrollViewer GetScrollViewer(this ListViewBase listView)
        {
            return listView.ScrollViewer;
        }
    }

    public static class ScrollViewerExtensions
    {
        public static Task ScrollToVerticalOffsetWithAnimation(this ScrollViewer scrollViewer, double offset, double durationInSeconds)
        {
            scrollViewer.VerticalOffset = offset;
            return Task.CompletedTask;
        }
    }
}

namespace WinRTXamlToolkit.Controls.Extensions
{
    using Windows.Foundation;
    using Windows.UI.Xaml;

    public static class VisualTreeHelperExtensions
    {
        /// <summary>
        /// The element's bounds relative to another element; nothing is laid out here, so it sits at the origin
        /// with its own size.
        /// </summary>
        public static Rect GetBoundingRect(this FrameworkElement dob, FrameworkElement relativeTo = null)
        {
            return new Rect(0, 0, dob.ActualWidth, dob.ActualHeight);
        }
    }
}
