using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.ViewManagement;

namespace Jaltario.Components.Behaviors
{
    /// <summary>
    /// Скрывает клавиатуру или переходит на следующий элемент при нажатии энтера
    /// </summary>
    public class HideKeyboardOrNextOnEnterBehavior : BaseHideKeyboardBehavior
    {
        /// <summary>
        /// Следующий элемент
        /// </summary>
        public bool IsNextTextBox { get; set; }

        /// <summary>
        /// Обработка окончания ввода
        /// </summary>
        /// <param name="e">Параметры события по вводу</param>
        protected override void TextBoxKeyUp(KeyRoutedEventArgs e)
        {
            if (e.Key == VirtualKey.Enter)
            {
                // Marked handled so Enter is not processed further by the TextBox or its parents.
                e.Handled = true;

                TextBox tb = null;
                if (IsNextTextBox)
                {
                    // With IsNextTextBox false, or no next box, Enter closes the keyboard instead
                    // of moving on.
                    tb = AssociatedObject.GetNextSiblingInVisualTree();
                }

                if (tb != null)
                {
                    tb.Focus(FocusState.Programmatic);
                    tb.SelectionStart = tb.Text.Length;
                    // The caret goes to the end of the next box's text, with no selection.
                    tb.SelectionLength = 0;
                }
                else
                {
                    InputPane.GetForCurrentView().TryHide();
                    LoseFocus(AssociatedObject);
                }
            }
        }
    }
}
