/*
 * After a key release, once the text no longer ends in "_" and the caret is at its end, focus
 * jumps to the following TextBox if IsNextTextBox is set and one is found, otherwise the keyboard
 * closes and focus is released.
 */
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.ViewManagement;

namespace Jaltario.Components.Behaviors
{
    /// <summary>
    /// Скрытие клавиатуры при вводе в маскированный TextBox
    /// </summary>
    public class HideKeyboardByMasked : BaseHideKeyboardBehavior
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
            // Checked on any key, Enter or not: "45_" is left alone, while "456" with the caret at
            // position 3 passes.
            if (!AssociatedObject.Text.EndsWith("_")
                && AssociatedObject.SelectionStart == AssociatedObject.Text.Length)
            {
                TextBox tb = null;
                if (IsNextTextBox)
                {
                    tb = AssociatedObject.GetNextSiblingInVisualTree();
                }

                // Null here covers both IsNextTextBox being false and no sibling TextBox found.
                if (tb != null)
                {
                    tb.Focus(FocusState.Programmatic);
                    tb.SelectionStart = tb.Text.Length;
                    // Clearing the selection leaves the caret after the next box's text instead of
                    // selecting it.
                    tb.SelectionLength = 0;
                } else {
                    InputPane.GetForCurrentView().TryHide();
                    LoseFocus(AssociatedObject);
                }
            }
        }
    }
}
