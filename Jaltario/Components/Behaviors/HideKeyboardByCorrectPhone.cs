/*
 * Once the masked text is complete and the caret sits at its end, focus moves to the next TextBox
 * when IsNextTextBox allows and one exists; otherwise the keyboard is hidden and focus dropped.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.ViewManagement;

namespace Jaltario.Components.Behaviors
{
    /// <summary>
    /// Скрытие клавиатуры при вводе в маскированный TextBox
    /// </summary>
    public class HideKeyboardByCorrectPhone : BaseHideKeyboardBehavior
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
            // Acts only when the text does not end with "_" and the caret is at the end: "12_"
            // does nothing, while "123" with the caret at 3 goes on.
            if (!AssociatedObject.Text.EndsWith("_")
                && AssociatedObject.SelectionStart == AssociatedObject.Text.Length)
            {
                TextBox tb = null;
                if (IsNextTextBox)
                {
                    tb = AssociatedObject.GetNextSiblingInVisualTree();
                }

                // Reached with null either when IsNextTextBox is false or when no next sibling
                // TextBox was found.
                if (tb != null)
                {
                    tb.Focus(FocusState.Programmatic);
                    // Puts the caret after the next box's existing text, with nothing selected.
                    tb.SelectionStart = tb.Text.Length;
                    tb.SelectionLength = 0;
                } else {
                    InputPane.GetForCurrentView().TryHide();
                    LoseFocus(AssociatedObject);
                }
            }
        }
    }
}
