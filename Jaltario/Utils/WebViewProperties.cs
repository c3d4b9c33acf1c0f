/*
 * Attached properties that let XAML drive a WebView. NavigateToUrl loads a URI, HtmlText renders
 * HTML after inserting the FontSize value, and FontSize calls a page script. On elements other
 * than a WebView, the setters only store the value.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Utils
{
    public static class WebViewProperties
    {
        public static readonly DependencyProperty NavigateToUrlProperty = DependencyProperty.RegisterAttached("NavigateToUrl",
            typeof(string), typeof(WebViewProperties), new PropertyMetadata(null, NavigateToUrlChangedCallback));

        private static void NavigateToUrlChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // A null value leaves the current page in place.
            if (dependencyPropertyChangedEventArgs.NewValue == null)
                return;
            // Relative and absolute strings are both accepted; on an element that is not a WebView
            // the value is ignored.
            var source = new System.Uri((string)dependencyPropertyChangedEventArgs.NewValue, System.UriKind.RelativeOrAbsolute);
            var webView = dependencyObject as WebView;
            webView?.Navigate(source);
        }

        public static void SetNavigateToUrl(DependencyObject element, string value)
        {
            element.SetValue(NavigateToUrlProperty, value);
        }

        public static string GetNavigateToUrl(DependencyObject element)
        {
            return (string)element.GetValue(NavigateToUrlProperty);
        }


        public static readonly DependencyProperty HtmlTextProperty = DependencyProperty.RegisterAttached("HtmlText", typeof(string), typeof(WebViewProperties),
            new PropertyMetadata(null, HtmlTextChangedCallback));

        private static void HtmlTextChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            SetHtmlText(dependencyObject, (string)dependencyPropertyChangedEventArgs.NewValue);
        }

        public static void SetHtmlText(DependencyObject element, string value)
        {
            var webView = element as WebView;
            if (webView != null)
            {
                // Every "##" in the HTML is replaced by the element's current FontSize value, for
                // example 16 turns "font-size:##px" into "font-size:16px". If HtmlText is applied
                // before FontSize, the default 0 is used. Null HTML renders an empty page.
                var currentFontSize = (int)element.GetValue(FontSizeProperty);
                value = (value ?? string.Empty).Replace("##", currentFontSize.ToString());

                // Non-ASCII characters are turned into numeric entities before NavigateToString,
                // e.g. 'ж' (1078) becomes "&#1078;".
                var text = ConvertExtendedASCII(value);
                webView.NavigateToString(text);
            }
            else
            {
                // Elements other than a WebView keep the raw text without the font-size
                // substitution.
                element.SetValue(HtmlTextProperty, value);
            }
        }

        public static string GetHtmlText(DependencyObject element)
        {
            var webView = element as WebView;
            if (webView != null)
            {
                // On a WebView the value comes from the live document through an eval script, not
                // from the stored property.
                var task = webView.InvokeScriptAsync("eval", new[] {"document.documentElement.outerHTML;"});
                var result = task.GetResults();
                return result;
            }
            else
            {
                return (string)element.GetValue(HtmlTextProperty);
            }
        }

        private static string ConvertExtendedASCII(string html)
        {
            var sb = new System.Text.StringBuilder();
            foreach (char ch in html.ToCharArray())
            {
                // Characters up to 127 pass through unchanged; higher ones become decimal
                // entities.
                if (System.Convert.ToInt32(ch) > 127)
                    sb.Append("&#" + System.Convert.ToInt32(ch) + ";");
                else
                    sb.Append(ch);
            }
            return sb.ToString();
        }


        public static readonly DependencyProperty FontSizeProperty = DependencyProperty.RegisterAttached("FontSize",
            typeof(int), typeof(WebViewProperties), new PropertyMetadata(0, FontSizeChangedCallback));

        private static void FontSizeChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            SetFontSize(dependencyObject, (int)dependencyPropertyChangedEventArgs.NewValue);
        }

        public static void SetFontSize(DependencyObject element, int value)
        {
            var webView = element as WebView;
            if (webView != null)
            {
                // Calls a FontChange function that the loaded page must define, passing the size
                // as text. Called directly on a WebView, this does not store the value, so later
                // HtmlText substitution uses the value set through the property.
                var task = webView.InvokeScriptAsync("FontChange", new[] {value.ToString()});
            }
            else
            {
                element.SetValue(FontSizeProperty, value);
            }
        }

        public static int GetFontSize(DependencyObject element)
        {
            return (int)element.GetValue(FontSizeProperty);
        }
    }
}
