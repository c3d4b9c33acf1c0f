using System.Runtime.InteropServices.WindowsRuntime;

using WinRTXamlToolkit.Interactivity;

using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.ViewManagement;

namespace Jaltario.Components.Behaviors
{
    /// <summary>
    /// Базовый класс поведения, скрывающий клавиатуру
    /// </summary>
    public abstract class BaseHideKeyboardBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Обработка окончания ввода
        /// </summary>
        /// <param name="e">Параметры события по вводу</param>
        protected abstract void TextBoxKeyUp(KeyRoutedEventArgs e);

        /// <summary>
        /// Обработка окончания ввода
        /// </summary>
        /// <param name="sender">Объект-источник</param>
        /// <param name="e">Параметры события по вводу</param>
        private void TextBoxKeyUp(object sender, KeyRoutedEventArgs e)
        {
            // Forwards every key release to the subclass, which decides whether the key ends
            // input.
            TextBoxKeyUp(e);
        }

        /// <summary>
        /// Потеря фокуса
        /// </summary>
        /// <param name="control">Исходный элемент</param>
        protected void LoseFocus(TextBox control)
        {
            // Only the nearest UserControl ancestor is toggled. If there is none, nothing happens
            // and the box keeps focus.
            var parent = control.GetAncestor<UserControl>();
            if (parent != null)
            {
                // Disabling and re-enabling the container takes focus away from the text box
                // inside it. The container ends up enabled again either way.
                parent.IsEnabled = false;
                parent.IsEnabled = true;
            }
        }

        /// <summary>
        /// Обработка подключения поведения
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            // KeyUp is used so subclasses see the text after the key has already been applied.
            AssociatedObject.KeyUp += TextBoxKeyUp;
        }
    }
}
