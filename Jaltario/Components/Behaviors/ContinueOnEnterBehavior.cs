/*
 * Calls a parameterless method, named by NameInvoke, on the TextBox's DataContext when Enter is
 * released, then hides the on-screen keyboard and drops focus through the base LoseFocus.
 */
using System;
using System.Reflection;

using Windows.System;
using Windows.UI.Xaml.Input;
using Windows.UI.ViewManagement;

namespace Jaltario.Components.Behaviors
{
    /// <summary>
    /// Вызов команды при нажатии энтера
    /// </summary>
    public class ContinueOnEnterBehavior : BaseHideKeyboardBehavior
    {
        /// <summary>
        /// Наименование
        /// </summary>
        public string NameInvoke { get; set; }

        /// <summary>
        /// Обработка окончания ввода
        /// </summary>
        /// <param name="e">Параметры события по вводу</param>
        protected override void TextBoxKeyUp(KeyRoutedEventArgs e)
        {
            // Both checks run on every key release, not only Enter, so a missing DataContext or
            // empty NameInvoke throws on the first key.
            if (AssociatedObject.DataContext == null)
                throw new NullReferenceException("DataContext");

            if (string.IsNullOrEmpty(NameInvoke))
                throw new NullReferenceException("NameInvoke");

            if (e.Key == VirtualKey.Enter)
            {
                e.Handled = true;
                // GetDeclaredMethod finds only methods declared on the DataContext's own runtime
                // type, not inherited ones, and the null argument list means the method must take
                // no parameters.
                AssociatedObject.DataContext.GetType().GetTypeInfo().GetDeclaredMethod(NameInvoke).Invoke(AssociatedObject.DataContext, null);
                InputPane.GetForCurrentView().TryHide();
                LoseFocus(AssociatedObject);
            }
        }
    }
}
