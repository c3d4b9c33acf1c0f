using System;
using System.Linq;
using System.Globalization;

using WinRTXamlToolkit.Interactivity;

using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

using Jaltario.Core.Extensions;

namespace Jaltario.Components.Behaviors
{
    /// <summary>
    /// Поведение для валидации ввода текста в числовых TextBox'ах.
    /// </summary>
    public sealed class NumericTextBoxBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Русская культура
        /// </summary>
        private static readonly CultureInfo RuCulture = new CultureInfo("ru-RU");

        /// <summary>
        /// Свойство зависимости, определяющее, разрешить десятичный ввод
        /// </summary>
        public static readonly DependencyProperty AllowDecimalProperty =
            DependencyProperty.RegisterAttached("AllowDecimal", typeof(bool), typeof(NumericTextBoxBehavior), new PropertyMetadata(false, OnAllowDecimalChanged));

        /// <summary>
        /// Разрешёть десятичный ввод
        /// </summary>
        private bool AllowDecimal
        {
            get
            {
                // Read from the attached property on the TextBox, not from the behavior itself.
                return GetAllowDecimal(AssociatedObject);
            }
        }

        /// <summary>
        /// Возвращает значение, разрешает ли десятичный ввод
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <returns>Значение свойства, разрешающий ли десятичный ввод</returns>
        public static bool GetAllowDecimal(DependencyObject obj)
        {
            // Reads AllowDecimal from any DependencyObject. It is false unless set.
            return System.Convert.ToBoolean(obj.GetValue(AllowDecimalProperty));
        }

        /// <summary>
        /// Задаёт значение, разрешающее ли десятичный ввод
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <param name="value">Значение свойства, разрешающий ли десятичный ввод</param>
        public static void SetAllowDecimal(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowDecimalProperty, value);
        }

        /// <summary>
        /// Действия, выполняемые при изменении значения свойства, отвечающего за возможность десятичного ввода
        /// </summary>
        /// <param name="d">Объект</param>
        /// <param name="eventArgs">Параметры</param>
        private static void OnAllowDecimalChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            (Interaction.GetBehaviors(d).FirstOrDefault(x => x is NumericTextBoxBehavior) as NumericTextBoxBehavior)
                ?.OnTextChanged(null, null);
        }

        /// <summary>
        /// Свойство зависимости, определяющее начальное значение
        /// </summary>
        public static readonly DependencyProperty DefaultValueProperty =
            DependencyProperty.RegisterAttached("DefaultValue", typeof(double), typeof(NumericTextBoxBehavior), new PropertyMetadata(0, OnDefaultValueChanged));

        /// <summary>
        /// Начальное значение
        /// </summary>
        private double DefaultValue
        {
            get
            {
                // DefaultValue also works as the lower bound: on focus loss, anything below it is
                // replaced by it.
                return GetDefaultValue(AssociatedObject);
            }
        }

        /// <summary>
        /// Возвращает значение, определяющее начальное значение
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <returns>Значение свойства, определяющее начальное значение</returns>
        public static double GetDefaultValue(DependencyObject obj)
        {
            return Convert.ToDouble(obj.GetValue(DefaultValueProperty));
        }

        /// <summary>
        /// Задаёт значение, определяющее начальное значение
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <param name="value">Значение свойства, определяющее начальное значение</param>
        public static void SetDefaultValue(DependencyObject obj, double value)
        {
            obj.SetValue(DefaultValueProperty, value);
        }

        /// <summary>
        /// Действия, выполняемые при изменении значения свойства, отвечающего за начальное значение
        /// </summary>
        /// <param name="d">Объект</param>
        /// <param name="eventArgs">Параметры</param>
        private static void OnDefaultValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            (Interaction.GetBehaviors(d).FirstOrDefault(x => x is NumericTextBoxBehavior) as NumericTextBoxBehavior)
                ?.OnLostFocus(null, null);
        }

        /// <summary>
        /// Свойство зависимости, определяющее максимальное значение
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.RegisterAttached("MaxValue", typeof(double), typeof(NumericTextBoxBehavior), new PropertyMetadata(double.MaxValue, OnMaxValueChanged));

        /// <summary>
        /// Максимальное значение
        /// </summary>
        private double MaxValue
        {
            get
            {
                return GetMaxValue(AssociatedObject);
            }
        }

        /// <summary>
        /// Возвращает значение, определяющее максимальное значение
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <returns>Значение свойства, определяющее максимальное значение</returns>
        public static double GetMaxValue(DependencyObject obj)
        {
            return Convert.ToDouble(obj.GetValue(MaxValueProperty));
        }

        /// <summary>
        /// Задаёт значение, определяющее максимальное значение
        /// </summary>
        /// <param name="obj">Объект</param>
        /// <param name="value">Значение свойства, определяющее максимальное значение</param>
        public static void SetMaxValue(DependencyObject obj, double value)
        {
            obj.SetValue(MaxValueProperty, value);
        }

        /// <summary>
        /// Действия, выполняемые при изменении значения свойства, отвечающего за максимальное значение
        /// </summary>
        /// <param name="d">Объект</param>
        /// <param name="eventArgs">Параметры</param>
        private static void OnMaxValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            (Interaction.GetBehaviors(d).FirstOrDefault(x => x is NumericTextBoxBehavior) as NumericTextBoxBehavior)
                ?.OnLostFocus(null, null);
        }

        /// <summary>
        /// Свойство зависимости, определяющее максимальную длину
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(int), typeof(NumericTextBoxBehavior), new PropertyMetadata(15));

        /// <summary>
        /// Максимальное количество символов, разрешающее вводить в TextBox'е
        /// </summary>
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        /// <summary>
        /// Свойство зависимости, определяющее максимальное количество цифр после точки
        /// </summary>
        public static readonly DependencyProperty MaxCountDigitsAfterPointProperty =
            DependencyProperty.Register("MaxCountDigitsAfterPoint", typeof(int), typeof(NumericTextBoxBehavior), new PropertyMetadata(2));

        /// <summary>
        /// Определяет максимальное количество цифр после точки
        /// </summary>
        public int MaxCountDigitsAfterPoint
        {
            get { return (int)GetValue(MaxCountDigitsAfterPointProperty); }
            set { SetValue(MaxCountDigitsAfterPointProperty, value); }
        }

        /// <summary>
        /// Свойство зависимости, определяющее, разрешено ли пустое значение
        /// </summary>
        public static readonly DependencyProperty EmptyValueProperty =
            DependencyProperty.RegisterAttached("EmptyValue", typeof(bool), typeof(NumericTextBoxBehavior), new PropertyMetadata(false));

        /// <summary>
        /// Разрешено ли пустое значение
        /// </summary>
        public bool EmptyValue
        {
            get { return (bool)GetValue(EmptyValueProperty); }
            set { SetValue(EmptyValueProperty, value); }
        }

        /// <summary>
        /// Обработка подключения поведения
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.TextChanged += OnTextChanged;
            AssociatedObject.KeyDown += OnKeyDown;
            AssociatedObject.LostFocus += OnLostFocus;
        }

        /// <summary>
        /// Обработка нажатия клавиш на клавиатуре
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        private void OnKeyDown(object sender, KeyRoutedEventArgs e)
        {
            int selectionStart = AssociatedObject.SelectionStart;
            int selectionLength = AssociatedObject.SelectionLength;
            // Caret position after the edit. It stays at selectionStart when the key changes
            // nothing.
            int selected = selectionStart;
            var originalText = AssociatedObject.Text;
            var newText = AssociatedObject.Text;

            // Backspace, Delete and navigation keys are left to the TextBox itself, so no length
            // or format rules apply to deletion or caret movement.
            if ((e.Key == VirtualKey.Back) || (e.Key == VirtualKey.Delete) ||
                (e.Key == VirtualKey.Left) || (e.Key == VirtualKey.Right) ||
                (e.Key == VirtualKey.Up) || (e.Key == VirtualKey.Down) ||
                (e.Key == VirtualKey.Tab) || (e.Key == VirtualKey.Home) || (e.Key == VirtualKey.End))
            {
                e.Handled = false;
                return;
            }

            var isNumberPad = ((int)e.Key >= (int)VirtualKey.NumberPad0) && ((int)e.Key <= (int)VirtualKey.NumberPad9);
            if (isNumberPad || (((int)e.Key >= (int)VirtualKey.Number0) && ((int)e.Key <= (int)VirtualKey.Number9)))
            {
                var zero = isNumberPad ? VirtualKey.NumberPad0 : VirtualKey.Number0;
                // Digit value taken from the key code offset, e.g. Number7 − Number0 = 7.
                var currentNumber = (int)e.Key - (int)zero;
                newText = NumberInput(originalText, currentNumber, selectionStart, ref selected, selectionLength);
            }
            else if ((e.Key == VirtualKey.Decimal) ||
                     ((int)e.Key == 190) ||
                     ((int)e.Key == 188) ||
                     ((int)e.Key == 191))
            {
                newText = PointInput(originalText, selectionStart, ref selected);
            }

            // The comma does not count toward MaxLength. For example, MaxLength 15 and
            // "12345678901234,5" (15 non-comma chars, comma at 14) keep 16 characters. A comma at
            // index 0 or beyond MaxLength adds no extra character.
            if (newText.Count(x => x != ',') >= MaxLength)
            {
                int commaIndex = newText.IndexOf(",");

                int countChar = MaxLength;

                if ((commaIndex > 0) && (commaIndex < MaxLength))
                {
                    countChar++;
                }

                newText = newText.Substring(0, countChar);
            }

            // Keys other than digits and separators leave newText unchanged, so they are swallowed
            // below without changing the text.
            AssociatedObject.Text = newText;

            if (selected != -1)
            {
                // The caret is clamped because truncation can make the text shorter than the
                // computed position.
                AssociatedObject.SelectionStart = Math.Min(selected, newText.Length);
            }

            // Handled here, so the TextBox never inserts the key itself. The text set above is
            // the only change.
            e.Handled = true;
        }

        /// <summary>
        /// Процесс ввода чисел
        /// </summary>
        /// <param name="originalText">Первоначальный текст</param>
        /// <param name="currentNumber">Текущее число</param>
        /// <param name="selectionStart">Начало выделения</param>
        /// <param name="selected">Позиция каретки после ввода</param>
        /// <param name="selectionLength">Длина выделения</param>
        /// <returns>Результирующая строка</returns>
        private string NumberInput(string originalText, int currentNumber, int selectionStart, ref int selected, int selectionLength = 0)
        {
            // Replaces any selection with the digit. The caret goes right after the inserted
            // digit.
            string newText = originalText;
            if (selectionLength > 0)
            {
                newText = originalText.Remove(selectionStart, selectionLength);
            }

            newText = newText.Insert(selectionStart, currentNumber.ToString());
            selected = selectionStart + 1;

            // The fraction is trimmed to MaxCountDigitsAfterPoint digits. With 2, typing 4 into
            // "1,23" gives "1,234", which becomes "1,23". The caret is later clamped to the
            // shorter text.
            if (AllowDecimal && newText.Contains(","))
            {
                var splits = newText.Split(',');
                if (splits[1].Length > MaxCountDigitsAfterPoint)
                {
                    newText = splits[0] + "," + splits[1].Substring(0, MaxCountDigitsAfterPoint);
                }
            }

            return newText;
        }

        /// <summary>
        /// Процесс ввода точек
        /// </summary>
        /// <param name="originalText">Первоначальный текст</param>
        /// <param name="selectionStart">Начало выделения</param>
        /// <param name="selected">Позиция каретки после ввода</param>
        /// <returns>Результирующая строка</returns>
        private string PointInput(string originalText, int selectionStart, ref int selected)
        {
            string newText = originalText;

            // Without AllowDecimal, separator keys change nothing.
            if (!AllowDecimal)
            {
                return newText;
            }

            // A separator typed before an existing comma is ignored as well.
            if (originalText.IndexOf(',') > selectionStart)
            {
                return newText;
            }

            if (selectionStart == 0)
            {
                // A separator typed at the very start becomes "0,", and the caret moves past both
                // characters.
                newText = originalText.Insert(selectionStart, "0,");
                selected = selectionStart + 2;
            }
            else
            {
                int indexPointDot = originalText.IndexOf(',');
                if (indexPointDot == -1)
                {
                    indexPointDot = originalText.Length;
                }
                // A separator typed after an existing comma is ignored, so only one comma can
                // precede the caret.
                if (indexPointDot < selectionStart)
                {
                    return newText;
                }
                newText = originalText.Insert(selectionStart, ",");
                selected = selectionStart + 1;
            }

            // Typing a separator right next to an existing comma would double it, so it is
            // collapsed to one.
            if (newText.Contains(",,"))
            {
                newText = newText.Replace(",,", ",");
            }

            // The text is rebuilt from the parts around the first comma, trimming the fraction to
            // the allowed digit count.
            var splits = newText.Split(',');
            if (splits[1].Length > MaxCountDigitsAfterPoint)
            {
                newText = splits[0] + "," + splits[1].Substring(0, MaxCountDigitsAfterPoint);
            }
            else
            {
                newText = splits[0] + "," + splits[1];
            }

            return newText;
        }

        /// <summary>
        /// Выполняется при изменении текста в TextBox'е
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Also reached with null arguments from property callbacks, possibly before
            // attachment.
            if (AssociatedObject == null)
            {
                return;
            }

            var newDecimal = AssociatedObject.Text;

            // Empty text is left alone here and handled on focus loss.
            if (string.IsNullOrEmpty(newDecimal))
            {
                return;
            }

            // Dots become commas because the text is parsed with ru-RU, where the comma is the
            // decimal separator.
            newDecimal = newDecimal.Replace('.', ',');

            if (AssociatedObject.Text != newDecimal)
            {
                // Setting Text raises TextChanged again. That second pass does the parse check, so
                // this pass returns.
                AssociatedObject.Text = newDecimal;
                AssociatedObject.SelectionStart = AssociatedObject.Text.Length;
                return;
            }

            double currentValue;
            // NumberStyles.Any allows signs, spaces and group separators in the ru-RU format.
            var isCorrect = double.TryParse(newDecimal, NumberStyles.Any, RuCulture, out currentValue);

            if (isCorrect)
            {
                return;
            }

            // Unparsable text is replaced by the default. It is shown without a fraction when
            // decimals are off.
            AssociatedObject.Text = AllowDecimal ? DefaultValue.ToDisplayString() : ((long)DefaultValue).ToString();
            AssociatedObject.SelectionStart = newDecimal.Length;
        }

        /// <summary>
        /// Потеря фокуса
        /// </summary>
        /// <param name="sender">Источник</param>
        /// <param name="e">Параметры</param>
        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject == null)
            {
                return;
            }

            // Empty text becomes either empty or the default, depending on EmptyValue.
            if (string.IsNullOrEmpty(AssociatedObject.Text))
            {
                if (EmptyValue)
                {
                    AssociatedObject.Text = string.Empty;
                    return;
                }
                else
                {
                    SetDefaultValue();
                }
            }

            double value;
            // A failed parse leaves value at 0, which then goes through the same range checks.
            double.TryParse(AssociatedObject.Text, NumberStyles.Any, RuCulture, out value);

            // The range is [DefaultValue, MaxValue]. Out-of-range values are replaced by the bound
            // they crossed.
            if (value < DefaultValue)
            {
                SetDefaultValue();
                return;
            }

            if (value > MaxValue)
            {
                SetMaxValue();
                return;
            }

            // In-range values are rewritten in the display format.
            AssociatedObject.Text = value.ToDisplayString();
        }

        /// <summary>
        /// Задание значения по умолчанию
        /// </summary>
        private void SetDefaultValue()
        {
            // When decimals are off, the fraction is dropped by a cast to long, e.g. 5.9 is shown
            // as "5".
            AssociatedObject.Text = AllowDecimal ? DefaultValue.ToDisplayString() : ((long)DefaultValue).ToString();
        }

        /// <summary>
        /// Задание максимального значения
        /// </summary>
        private void SetMaxValue()
        {
            // Same rule as for the default: MaxValue is truncated to a whole number when decimals
            // are off.
            AssociatedObject.Text = AllowDecimal ? MaxValue.ToDisplayString() : ((long)MaxValue).ToString();
        }
    }
}
