using System.Text.RegularExpressions;

namespace Jaltario.Payments.ViewModels
{
    /// <summary>
    /// Поле принимающее только цифры
    /// </summary>
    public class FieldDigital : FieldText
    {
        /// <summary>
        /// Регулярное выражение для фильтрации значения
        /// </summary>
        private readonly Regex _digitsRegex;

        /// <summary>
        /// Конструктор
        /// </summary>
        protected FieldDigital()
        {
            // Everything except digits, comma, dot and asterisk is stripped, so separators and
            // masked characters survive filtering.
            this._digitsRegex = new Regex(@"[^0-9,\.\*]");
        }

        /// <summary>
        /// Установить значение поля
        /// </summary>
        /// <param name="value">Значение</param>
        protected override void SetValue(string value)
        {
            // Null input becomes an empty value; "12a,3" becomes "12,3".
            var convertedValue = this._digitsRegex.Replace(value ?? string.Empty, string.Empty);
            base.SetValue(convertedValue);
        }
    }
}
