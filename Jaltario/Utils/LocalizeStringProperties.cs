/*
 * Lets markup give localization keys instead of literal text: each static setter looks the key up
 * with LocalizeStrings.Get and writes the result straight into the matching property of the target
 * element. The element is picked by a chain of type tests where the first match wins, and an
 * element type outside the chain makes the setter throw NotImplementedException, so supporting a
 * new control means adding a branch. The setters never store the key in the attached property
 * itself. Each getter reads one of the attached values and passes it through the same lookup.
 */
using System;
using Jaltario.Common.Utils;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Media.Animation;

namespace Jaltario.Utils
{
    public static class LocalizeStringProperties
    {
        /// <summary>
        /// Registered with an empty-string default; the target control's own property, not this
        /// attached value, ends up holding the translated text.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.RegisterAttached("Value", typeof(string), typeof(LocalizeStringProperties), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached("Text", typeof(string), typeof(LocalizeStringProperties), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty PlaceholderTextProperty =
            DependencyProperty.RegisterAttached("PlaceholderText", typeof(string), typeof(LocalizeStringProperties), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.RegisterAttached("Header", typeof(string), typeof(LocalizeStringProperties), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.RegisterAttached("Label", typeof(string), typeof(LocalizeStringProperties), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.RegisterAttached("Content", typeof(string), typeof(LocalizeStringProperties), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty OnContentProperty =
            DependencyProperty.RegisterAttached("OnContent", typeof(string), typeof(LocalizeStringProperties), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty OffContentProperty =
            DependencyProperty.RegisterAttached("OffContent", typeof(string), typeof(LocalizeStringProperties), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty TagProperty =
            DependencyProperty.RegisterAttached("Tag", typeof(string), typeof(LocalizeStringProperties), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty FooterProperty =
            DependencyProperty.RegisterAttached("Footer", typeof(string), typeof(LocalizeStringProperties), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Sets the main visible text: Content for Button and HyperlinkButton, Text for TextBlock
        /// and Run, and Value for a DiscreteObjectKeyFrame so an animation can swap in translated
        /// text.
        /// </summary>
        public static void SetValue(DependencyObject element, string value)
        {
            // The lookup runs before the type test, so an unsupported element still triggers it
            // before the throw.
            var newValue = LocalizeStrings.Get(value);
            // Button is tested before HyperlinkButton, but HyperlinkButton derives from ButtonBase
            // rather than Button, so the order does not change which branch runs.
            if (element is Button)
            {
                (element as Button).Content = newValue;
            }
            else if (element is HyperlinkButton)
            {
                (element as HyperlinkButton).Content = newValue;
            }
            else if (element is TextBlock)
            {
                (element as TextBlock).Text = newValue;
            }
            else if (element is Run)
            {
                (element as Run).Text = newValue;
            }
            else if (element is DiscreteObjectKeyFrame)
            {
                (element as DiscreteObjectKeyFrame).Value = newValue;
            }
            else
            {
                // Reached for any element not tested above, for example a CheckBox given a Value
                // key, since CheckBox is not a Button.
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Reads the attached Value, which these setters never write, and returns its translation
        /// rather than the key.
        /// </summary>
        public static string GetValue(DependencyObject element)
        {
            return LocalizeStrings.Get((string)element.GetValue(ValueProperty));
        }

        /// <summary>
        /// Text targets are TextBlock, TextBox, Run and MenuFlyoutItem; for a TextBox this replaces
        /// the current text with the translation.
        /// </summary>
        public static void SetText(DependencyObject element, string value)
        {
            var newValue = LocalizeStrings.Get(value);
            // These types share no base class that exposes Text, so each needs its own branch and
            // cast.
            if (element is TextBlock)
            {
                (element as TextBlock).Text = newValue;
            }
            else if (element is TextBox)
            {
                (element as TextBox).Text = newValue;
            }
            else if (element is Run)
            {
                (element as Run).Text = newValue;
            }
            else if (element is MenuFlyoutItem)
            {
                (element as MenuFlyoutItem).Text = newValue;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public static string GetText(DependencyObject element)
        {
            return LocalizeStrings.Get((string)element.GetValue(TextProperty));
        }

        /// <summary>
        /// Placeholder text for TextBox, PasswordBox and ComboBox, the hint shown while the field
        /// is empty.
        /// </summary>
        public static void SetPlaceholderText(DependencyObject element, string value)
        {
            var newValue = LocalizeStrings.Get(value);
            if (element is TextBox)
            {
                (element as TextBox).PlaceholderText = newValue;
            }
            else if (element is PasswordBox)
            {
                (element as PasswordBox).PlaceholderText = newValue;
            }
            else if (element is ComboBox)
            {
                (element as ComboBox).PlaceholderText = newValue;
            }
            else
            {
                // None of the three tested types derives from another, so the order of the tests
                // does not matter here.
                throw new NotImplementedException();
            }
        }

        public static string GetPlaceholderText(DependencyObject element)
        {
            return LocalizeStrings.Get((string)element.GetValue(PlaceholderTextProperty));
        }

        /// <summary>
        /// Header targets are tested in order and the first match wins;
        /// Components.Controls.SumSelector also receives the translated string as its Header.
        /// </summary>
        public static void SetHeader(DependencyObject element, string value)
        {
            var newValue = LocalizeStrings.Get(value);
            if (element is PivotItem)
            {
                (element as PivotItem).Header = newValue;
            }
            else if (element is TextBox)
            {
                (element as TextBox).Header = newValue;
            }
            else if (element is ComboBox)
            {
                (element as ComboBox).Header = newValue;
            }
            else if (element is Hub)
            {
                (element as Hub).Header = newValue;
            }
            else if (element is HubSection)
            {
                (element as HubSection).Header = newValue;
            }
            else if (element is DatePicker)
            {
                (element as DatePicker).Header = newValue;
            }
            else if (element is ToggleSwitch)
            {
                (element as ToggleSwitch).Header = newValue;
            }
            else if (element is Components.Controls.SumSelector)
            {
                (element as Components.Controls.SumSelector).Header = newValue;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public static string GetHeader(DependencyObject element)
        {
            return LocalizeStrings.Get((string)element.GetValue(TextProperty));
        }

        /// <summary>
        /// Only AppBarButton and AppBarToggleButton take a Label here; they are distinct types, so
        /// neither branch shadows the other.
        /// </summary>
        public static void SetLabel(DependencyObject element, string value)
        {
            var newValue = LocalizeStrings.Get(value);
            if (element is AppBarButton)
            {
                (element as AppBarButton).Label = newValue;
            }
            else if (element is AppBarToggleButton)
            {
                (element as AppBarToggleButton).Label = newValue;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public static string GetLabel(DependencyObject element)
        {
            return LocalizeStrings.Get((string)element.GetValue(TextProperty));
        }

        /// <summary>
        /// Works for any ContentControl, which covers Button, CheckBox and other ContentControl
        /// subclasses, and for ContentPresenter, which is not a ContentControl and so needs its own
        /// branch.
        /// </summary>
        public static void SetContent(DependencyObject element, string value)
        {
            var newValue = LocalizeStrings.Get(value);
            if (element is ContentControl)
            {
                (element as ContentControl).Content = newValue;
            }
            else if (element is ContentPresenter)
            {
                (element as ContentPresenter).Content = newValue;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public static string GetContent(DependencyObject element)
        {
            return LocalizeStrings.Get((string)element.GetValue(ValueProperty));
        }

        /// <summary>
        /// Text shown while a ToggleSwitch is on; SetOffContent below mirrors it for the off state,
        /// and any other element type throws.
        /// </summary>
        public static void SetOnContent(DependencyObject element, string value)
        {
            var newValue = LocalizeStrings.Get(value);
            if (element is ToggleSwitch)
            {
                (element as ToggleSwitch).OnContent = newValue;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public static string GetOnContent(DependencyObject element)
        {
            return LocalizeStrings.Get((string)element.GetValue(ValueProperty));
        }

        public static void SetOffContent(DependencyObject element, string value)
        {
            var newValue = LocalizeStrings.Get(value);
            if (element is ToggleSwitch)
            {
                (element as ToggleSwitch).OffContent = newValue;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public static string GetOffContent(DependencyObject element)
        {
            return LocalizeStrings.Get((string)element.GetValue(ValueProperty));
        }

        /// <summary>
        /// Tag is set on any ButtonBase, so Button, HyperlinkButton, ToggleButton and their
        /// subclasses all match and receive the translated string as their Tag object.
        /// </summary>
        public static void SetTag(DependencyObject element, string value)
        {
            var newValue = LocalizeStrings.Get(value);
            if (element is ButtonBase)
            {
                (element as ButtonBase).Tag = newValue;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public static string GetTag(DependencyObject element)
        {
            return LocalizeStrings.Get((string)element.GetValue(ValueProperty));
        }

        /// <summary>
        /// Only a ListView accepts a Footer key; the translated string becomes the list's footer
        /// content.
        /// </summary>
        public static void SetFooter(DependencyObject element, string value)
        {
            var newValue = LocalizeStrings.Get(value);
            if (element is ListView)
            {
                (element as ListView).Footer = newValue;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        public static string GetFooter(DependencyObject element)
        {
            return LocalizeStrings.Get((string)element.GetValue(ValueProperty));
        }
    }
}
