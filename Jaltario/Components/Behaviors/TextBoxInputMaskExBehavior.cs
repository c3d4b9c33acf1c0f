using System;

using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace Jaltario.Components.Behaviors
{
    /// <summary>
    /// Менеджер поведения осуществляющего фильтрацию вводимого текста по заданной маски
    /// вместе с сигнализированием о значении оригинального неформатированного текста. 
    /// </summary>
    public class TextBoxInputMaskExBehavior : TextBoxInputMaskBehavior
    {
        /// <summary>
        /// Событие изменения неформатированного текста.
        /// </summary>
        public event EventHandler<string> OriginalTextChanged; 

        /// <summary>
        /// Возбуждает событие <see cref="OriginalTextChanged"/>
        /// </summary>
        /// <param name="newText">Значение неформатированного текста.</param>
        private void OnOriginalTextChanged(string newText)
        {
            // Raised only when something is subscribed. The value is the text without the mask.
            if (OriginalTextChanged != null)
            {
                OriginalTextChanged(this,newText);
            }
        }

        /// <summary>
        /// Перерисовка текста в соответствии с маской.
        /// </summary>
        /// <param name="toEnd">Позиционирование каретки относительно конца.</param>
        protected override void UpdateText(bool toEnd = false)
        {
            // The base redraws first, so the unmasked text read next matches the new display.
            base.UpdateText(toEnd);
            var originText = this.GetOriginText();
            OnOriginalTextChanged(originText);
        }

        /// <summary>
        /// Перерисовка текста с позиционированием относительно заданной позиции.
        /// </summary>
        /// <param name="position">Текущая позиция.</param>
        protected override void RefreshText(int position)
        {
            // The event fires after every redraw, even when the unmasked text has not changed.
            base.RefreshText(position);
            var originText = this.GetOriginText();
            OnOriginalTextChanged(originText);
        }

        /// <summary>
        /// Метод для установки неформатированного текста в текстовое поле.
        /// </summary>
        /// <param name="value">Новое значение текста для применения маски.</param>
        public void SetText(string value)
        {
            // Equal text is skipped, avoiding a redraw, a caret jump and a duplicate event.
            if (value == this.GetOriginText())
            {
                return;
            }

            this.InternalSetText(value);
            // After external text is set, the caret goes to the end of the masked text.
            this.UpdateText(toEnd: true);
        }
    }
}
