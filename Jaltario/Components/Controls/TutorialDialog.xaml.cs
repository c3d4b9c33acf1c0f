/*
 * Shows a sequence of tutorial pages in a pivot, with one dot entry per page and a button that
 * advances or closes. ItemsSource drives everything: its change callback fills the pivot and dots.
 * The button and the dot list read ItemsSource.Count to decide whether the current page is the
 * last one.
 */
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Utils;
using Jaltario.Components.Controls;

namespace Jaltario.Components.Controls
{
    public sealed partial class TutorialDialog
    {
        #region depedency properties

        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(List<TutorialItem>), typeof(TutorialDialog), new PropertyMetadata(null,
                ItemsSourceChangedCallback));

        public List<TutorialItem> ItemsSource
        {
            get { return (List<TutorialItem>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static void ItemsSourceChangedCallback(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var dialog = obj as TutorialDialog;
            var newValue = e.NewValue as List<TutorialItem>;
            // A null list is ignored, leaving the previous pages in place.
            if (newValue != null)
            {
                dialog?.OnItemsChanged(newValue);
            }
        }
        #endregion dependency properties

        /// <summary>
        /// Вызывается при изменении списка элементов (страниц в Loopless pivot)
        /// </summary>
        public void OnItemsChanged(List<TutorialItem> items)
        {
            // The pivot shows only the View of each item.
            LooplessPivotElement.ItemsSource = items.Select(x => x.View);
            EllipsesList.Items.Clear();
            foreach (var item in ItemsSource)
            {
                // Each page gets one empty-string entry, so the dot list has as many dots as
                // pages.
                EllipsesList.Items.Add(string.Empty);
            }

            // With one or no pages the dots are hidden and the button shows the close text from
            // the start.
            if (ItemsSource.Count <= 1)
            {
                EllipsesList.Visibility = Visibility.Collapsed;
                ContinueButton.Content = LocalizeStrings.Get("Закрыть");
            }
        }

        public TutorialDialog()
        {
            InitializeComponent();
        }

        #region events

        private void NextButtonClick(object sender, RoutedEventArgs e)
        {
            var newPos = LooplessPivotElement.SelectedIndex + 1;
            // Past the last page the dialog closes through the window manager instead of moving
            // on.
            if (newPos == ItemsSource.Count)
            {
                IoC.Get<IWindowManager>().Close(this);
                return;
            }
            LooplessPivotElement.SelectedIndex = newPos;
        }

        private void EllipsesListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The button reads the close text on the last page and the next text on every other
            // page.
            ContinueButton.Content = LooplessPivotElement.SelectedIndex + 1 == ItemsSource.Count 
                ? LocalizeStrings.Get("Закрыть") 
                : LocalizeStrings.Get("Далее");
        }
        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            IoC.Get<IWindowManager>().Close(this);
        }

        #endregion events
    }

}
