using Windows.UI.Xaml.Controls;

using WinRTXamlToolkit.Interactivity;

namespace Jaltario.Components.Behaviors
{
    /// <summary>
    /// Поведение для прозрачной замены подстроки в веденном тексте
    /// </summary>
    public class ReplaceBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Старое значения заменяемой подстроки
        /// </summary>
        public string OldValue { get; set; }

        /// <summary>
        /// Новое значение подстроки
        /// </summary>
        public string NewValue { get; set; }

        /// <summary>
        /// Замена подстроки при изменении текста
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (AssociatedObject.Text.Contains(OldValue))
            {
                // The caret is captured before replacing, because assigning Text moves it.
                var isCaretAtEnd = AssociatedObject.SelectionStart == AssociatedObject.Text.Length;
                var caretPosition = AssociatedObject.SelectionStart;

                // Assigning Text raises TextChanged again. Further replacement happens only if the
                // new text still contains OldValue.
                AssociatedObject.Text = AssociatedObject.Text.Replace(OldValue, NewValue);

                if (AssociatedObject.Text != null)
                {
                    // A caret at the end stays at the end. Otherwise it keeps its old index, which
                    // can be off when the length changes.
                    AssociatedObject.Select(isCaretAtEnd ? AssociatedObject.Text.Length : caretPosition, 0);
                }

                // The bound source is updated right away, because the change was made in code.
                AssociatedObject.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            }
        }

        /// <summary>
        /// Обработка при подключении поведения
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.TextChanged += OnTextChanged;
        }
    }
}
