/*
 * Couples a text box and a slider so both edit one long Sum, which can be any value in a range or
 * only one of the entries of ListSums. Any change to Sum, ListSums or IsFixSums runs SumChanged.
 * SumChanged first copies the range from the list into the slider (SetSums), then moves the slider
 * and the text to the current value (SetSum). User input flows the other way: the text and slider
 * handlers parse or read a value and write it to Sum, which then comes back through the same path.
 * The _textChanged flag stops the slider event caused by that echo from overwriting what was
 * typed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Caliburn.Micro;
using Jaltario.Core.Extensions;

namespace Jaltario.Components.Controls
{
    public sealed partial class SumSelector
    {
        /// <summary>
        /// Initial Sum before any value is set. A slider change whose old value equals it is not
        /// written back to Sum.
        /// </summary>
        private const long DefaultSum = -1;
        /// <summary>
        /// The range comes from the first and last list entries, not from a min/max search over the
        /// list.
        /// </summary>
        private long _sumMin;
        private long _sumMax;
        /// <summary>
        /// Value waiting to be shown. SumChanged replaces it with the first entry whenever a new
        /// list arrives.
        /// </summary>
        private long _newSum;
        private IReadOnlyCollection<int> _newSums;
        /// <summary>
        /// Set while typed text is being pushed into Sum, so the slider change that follows is
        /// ignored once.
        /// </summary>
        private bool _textChanged;
        private bool _sliderChanged;

        #region depedency properties

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(string), typeof(SumSelector), new PropertyMetadata(null,
                OnHeaderValueChanged));

        public string Header
        {
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        private static void OnHeaderValueChanged(DependencyObject d,
                                                DependencyPropertyChangedEventArgs e)
        {
            (d as SumSelector)?.OnHeaderValueChanged((string)e.NewValue);
        }

        private void OnHeaderValueChanged(string newValue)
        {
            SumTextBox.Header = newValue;
        }

        public static readonly DependencyProperty IsFixSumsProperty = DependencyProperty.Register(
            "IsFixSums", typeof(bool), typeof(SumSelector), new PropertyMetadata(false,
                OnIsFixSumsValueChanged));

        /// <summary>
        /// Фиксированные суммы
        /// </summary>
        public bool IsFixSums
        {
            get { return (bool)GetValue(IsFixSumsProperty); }
            set { SetValue(IsFixSumsProperty, value); }
        }

        private static void OnIsFixSumsValueChanged(DependencyObject d,
                                                  DependencyPropertyChangedEventArgs e)
        {
            (d as SumSelector)?.OnIsFixSumsValueChanged((bool)e.NewValue);
        }

        private void OnIsFixSumsValueChanged(bool newValue)
        {
            // In fixed mode the text box is disabled, so the value can only be picked with the
            // slider.
            SumTextBox.IsEnabled = !newValue;
            // Reapply the slider range and value for the current mode.
            SumChanged();
        }

        public static readonly DependencyProperty IsSumSliderEnableProperty = DependencyProperty.Register(
            "IsSumSliderEnable", typeof(bool), typeof(SumSelector), new PropertyMetadata(true,
                OnIsSumSliderEnableValueChanged));
        /// <summary>
        /// слайдер блокирует слайдер полностью
        /// </summary>
        public bool IsSumSliderEnable
        {
            get { return (bool)GetValue(IsSumSliderEnableProperty); }
            set { SetValue(IsSumSliderEnableProperty, value); }
        }

        private static void OnIsSumSliderEnableValueChanged(DependencyObject d,
                                                            DependencyPropertyChangedEventArgs e)
        {
            (d as SumSelector)?.OnIsSumSliderEnableValueChanged((bool)e.NewValue);
        }

        private void OnIsSumSliderEnableValueChanged(bool value)
        {
            // With IsHitTestVisible false the slider stays visible and keeps its value but ignores
            // pointer input.
            SumSlider.IsHitTestVisible = value;
        }

        public static readonly DependencyProperty SumProperty = DependencyProperty.Register(
            "Sum", typeof(long), typeof(SumSelector), new PropertyMetadata(DefaultSum,
                OnSumValueChanged));

        public long Sum
        {
            get { return (long)GetValue(SumProperty); }
            set { SetValue(SumProperty, value); }
        }

        private static void OnSumValueChanged(DependencyObject d,
                                              DependencyPropertyChangedEventArgs e)
        {
            (d as SumSelector)?.OnSumValueChanged((long)e.NewValue);
        }

        private void OnSumValueChanged(long value)
        {
            _newSum = value;
            SumChanged();
        }

        public static readonly DependencyProperty ListSumsProperty = DependencyProperty.Register(
            "ListSums", typeof(List<int>), typeof(SumSelector), new PropertyMetadata(null,
                OnSumsValueChanged));

        public List<int> ListSums
        {
            get { return (List<int>)GetValue(ListSumsProperty); }
            set { SetValue(ListSumsProperty, value); }
        }

        private static void OnSumsValueChanged(DependencyObject d,
                                              DependencyPropertyChangedEventArgs e)
        {
            (d as SumSelector)?.OnSumsValueChanged((e.NewValue as List<int>));
        }

        private void OnSumsValueChanged(IReadOnlyCollection<int> value)
        {
            _newSums = value;
            // A new list resets the value to the first entry, so a Sum set before ListSums arrives
            // is replaced.
            SumChanged(true);
        }

        #endregion dependency properties

        private void SumChanged(bool setStartValue = false)
        {
            // Until a non-empty list is set, nothing is shown and the slider range stays
            // untouched.
            if (_newSums.IsEmpty())
            {
                return;
            }
            SetSums();
            if (setStartValue)
            {
                _newSum = _sumMin;
            }
            SetSum();
        }

        private void SetSums()
        {
            _sumMin = _newSums.FirstOrDefault();
            _sumMax = _newSums.LastOrDefault();
            if (IsFixSums)
            {
                SumSlider.Minimum = 0;
                // Fixed mode slides over positions, not amounts. For [100, 500, 1000] the range is
                // 0..2, while the end labels still read 100 and 1000. A list whose first and last
                // entries are equal gets a range of 0..0.
                SumSlider.Maximum = _sumMin == _sumMax ? 0 : _newSums.Count - 1;
            }
            else
            {
                SumSlider.Maximum = _sumMax;
                SumSlider.Minimum = _sumMin;
            }
            SumSlider.StartText = _sumMin.ToString();
            SumSlider.EndText = _sumMax.ToString();
        }

        private void SetSum()
        {
            long newSum = _newSum;
            if (newSum != _newSum)//если выше установили значение 
            {
                Execute.OnUIThreadAsync(() =>
                {
                    Sum = newSum;
                });
                return;
            }
            long sliderValue;
            if (IsFixSums)
            {
                // Picks the entry nearest to the requested value, and because the test is strict
                // <, a tie keeps the lower index. For [100, 500, 1000] and 700 the distances are
                // 600, 200 and 300, so 500 is shown and the slider goes to position 1.
                long delta = long.MaxValue;
                int index = 0;
                for (int i = 0; i < ListSums.Count; i++)
                {
                    long temp = Math.Abs(ListSums[i] - _newSum);
                    if (temp < delta)
                    {
                        delta = temp;
                        index = i;
                    }
                }
                newSum = ListSums[index];
                sliderValue = index;
            }
            else
            {
                sliderValue = newSum;
            }
            SumSlider.Value = sliderValue;
            // Setting the text raises SumTextBoxOnTextChanged, which writes the shown value back
            // to Sum. Zero is shown as an empty box.
            SumTextBox.Text = newSum != 0 ? newSum.ToString() : string.Empty;
        }

        #region Constructor

        public SumSelector()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region events

        private void SumTextBoxOnTextChanged(object sender, TextChangedEventArgs e)
        {
            // The flag is set before Sum is written, so the slider event caused by that write is
            // skipped and does not snap the typed text.
            _textChanged = true;
            var newSum = ParseNewSumText(SumTextBox.Text);
            // An equal value does not raise the Sum change callback, so no slider event will come
            // to clear the flag; it is cleared here instead.
            if (newSum == Sum) //отмена, при изменения слайдера - изменения текста
            {
                _textChanged = false;
            }
            Sum = newSum;
        }

        private void SumTextBoxOnLostFocus(object sender, RoutedEventArgs e)
        {
            if (_sliderChanged)
            {
                _sliderChanged = false;
                return;
            }
            var text = ParseNewSumText(SumTextBox.Text);
            // On leaving the box, a value below the range is raised to its minimum. With minimum
            // 100, "50" or unparsable text (read as 0) becomes 100.
            if (text < _sumMin)
            {
                text = _sumMin;
            }
            Sum = text;
        }

        private void SumSliderOnValueChanged(object sender,
                                             RangeBaseValueChangedEventArgs e)
        {
            // Nothing happens while the named slider field is still null.
            if (SumSlider == null)
            {
                return;
            }
            if (_textChanged) //отмена, при изменения текста - изменения слайдера
            {
                _textChanged = false;
                return;
            }
            if (Math.Abs(e.OldValue - DefaultSum) < Double.Epsilon) return;
            if (IsFixSums)
            {
                // In fixed mode the slider value is a list position, so it is cast to an index
                // into ListSums.
                Sum = ListSums[(int)SumSlider.Value];
            }
            else
            {
                Sum = (long)SumSlider.Value;
            }
        }

        private long ParseNewSumText(string sumText)
        {
            long newSum;
            // TryParse leaves 0 on failure, so empty or non-numeric text reads as 0.
            long.TryParse(sumText, out newSum);
            return newSum;
        }

        #endregion events
    }
}
