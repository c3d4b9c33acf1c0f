/*
 * Shows a title and a description in two named text blocks and hides any part that has nothing to
 * show. Each property change goes through a static callback to an instance method, and then to
 * UpdateTextBlock. That method writes the text and collapses the text block when the text is null
 * or empty. It then collapses the whole control when both Title and Description are empty. The
 * default empty strings do not raise the callbacks, so the starting visibility comes from the
 * markup until a property is set.
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Jaltario.Pages.Workflow.Controls
{
    [TemplatePart(Name = TitleName, Type = typeof(TextBlock))]
    [TemplatePart(Name = DescriptionName, Type = typeof(TextBlock))]
    public sealed partial class WorkflowHeaderControl : UserControl
    {
        /// <summary>
        /// Defaults to an empty string, and each change flows to OnTitleChanged.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof (string), typeof (WorkflowHeaderControl),
                new PropertyMetadata(string.Empty, OnTitleChanged));

        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register("Description", typeof (string), typeof (WorkflowHeaderControl),
                new PropertyMetadata(string.Empty, OnDescriptionChanged));

        private const string TitleName = "TitleTextBlock";
        private const string DescriptionName = "DescriptionTextBlock";

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Casts the owner and forwards the new value, as dependency property callbacks must be
        /// static.
        /// </summary>
        private static void OnTitleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WorkflowHeaderControl)d).OnTitleChanged((string) e.NewValue);
        }

        private void OnTitleChanged(string newValue)
        {
            // Needs the named title text block to exist when this runs.
            UpdateTextBlock(TitleTextBlock, newValue);
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        private static void OnDescriptionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((WorkflowHeaderControl)d).OnDescriptionChanged((string) e.NewValue);
        }

        private void OnDescriptionChanged(string newValue)
        {
            // Needs the named description text block to exist when this runs.
            UpdateTextBlock(DescriptionTextBlock, newValue);
        }

        public WorkflowHeaderControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Shared by both properties. For example, with Title "Step 1" and Description "", the
        /// title shows, the description collapses and the control stays visible.
        /// </summary>
        private void UpdateTextBlock(TextBlock textBlock, string newValue)
        {
            textBlock.Text = newValue;
            textBlock.Visibility = string.IsNullOrEmpty(newValue) ? Visibility.Collapsed : Visibility.Visible;
            // Reads both current property values rather than only newValue, so clearing Title
            // while Description is empty collapses the whole header.
            Visibility = string.IsNullOrEmpty(Title) && string.IsNullOrEmpty(Description)
                ? Visibility.Collapsed
                : Visibility.Visible;
        }
    }
}
