/*
 * Implements an on-screen calculator pane that edits an expression string and, on equals,
 * evaluates it back into a single number. ShowPaneForTextBox takes a text box's text and its
 * attached maximum, then opens the pane. Each button press is routed by its Tag to a handler that
 * appends or trims characters under per-number digit limits. Every change to TextString is
 * broadcast through the static TextChangedEvent. Evaluation does multiplication and division
 * before addition and subtraction, then clamps the result between zero and the maximum. While the
 * pane is open, its bottom margin tracks the visible window bounds, and any navigation of the root
 * frame closes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;
using Jaltario.Utils;
using Windows.ApplicationModel.Core;
using Jaltario.Core.Extensions;

namespace Jaltario.Components.Controls
{
    public sealed partial class CalculatorInputPane : UserControl
    {
        public class TextChangedEventEventArgs : EventArgs
        {
            public string Text { get; set; }
            public TextChangedEventEventArgs(string item)
            {
                Text = item;
            }
        }
        /// <summary>
        /// The splits below use the literal ',' rather than this constant, so changing it alone
        /// would make ButtonPointClick append a separator the other handlers do not recognise.
        /// </summary>
        private const char DesimalPointChar = ',';
        private Frame _currentContentFrame;
        /// <summary>
        /// Upper clamp for results, replaced by the text box's attached maximum each time
        /// ShowPaneForTextBox runs.
        /// </summary>
        private double _limitMax = Double.MaxValue;
        private string _textString = String.Empty;
        /// <summary>
        /// Removing digits, '/', '.' and ',' from the expression leaves only the operator symbols,
        /// in order, which ButtonEqualClick uses as its operator list.
        /// </summary>
        private readonly Regex _funcRegex = new Regex("[0-9/.,]");
        private static CalculatorInputPane _instance;

        /// <summary>
        /// Vertical position of the edited input, used by ShowPane to decide how far the opening
        /// animation shifts content up.
        /// </summary>
        public double InputBlockYCoord { get; set; }

        public string TextString
        {
            get { return _textString; }
            set
            {
                // Subscribers are notified only on a real change, so assigning the same string
                // raises nothing.
                if (value != _textString)
                {
                    _textString = value;
                    OnTextChanged(_textString);
                }
            }
        }

        Frame CurrentContentFrame
        {
            get
            {
                return _currentContentFrame ?? (_currentContentFrame = Window.Current.Content as Frame);
            }
        }

        ApplicationView CurrentApplicationView
        {
            get
            {
                return ApplicationView.GetForCurrentView();
            }
        }

        double CurrentViewBottom
        {
            get
            {
                return CurrentApplicationView.VisibleBounds.Bottom;
            }
        }

        public static CalculatorInputPane Instance
        {
            get
            {
                // Created lazily here, but the constructor also stores itself, so the most
                // recently constructed pane (for example one built from XAML) becomes the
                // instance.
                return _instance ?? (_instance = new CalculatorInputPane());
            }
        }

        public bool IsCalculatorPaneOpen { get; private set; }

        public static event EventHandler<TextChangedEventEventArgs> TextChangedEvent
        {
            add
            {
                // Adding a handler discards any previous one, so only the latest subscriber
                // receives text changes.
                _textChangedEvent = null;
                _textChangedEvent += value;
            }
            remove
            {
                if (_textChangedEvent != null)
                    _textChangedEvent -= value;
            }
        }
        private static event EventHandler<TextChangedEventEventArgs> _textChangedEvent;

        public CalculatorInputPane()
        {
            InitializeComponent();
            _instance = this;
        }



        public void ShowPaneForTextBox(TextBox textBox)
        {
            SetTextFromInputBox(textBox.Text);
            var maxValue = Jaltario.Utils.TextBoxProperties.GetCalculatorMaxValue(textBox);
            SetMaxValueFromInputBox(maxValue);
            ShowPane();
         }
        
        void ShowPane()
        {
            var visualStateGroups = VisualStateManager.GetVisualStateGroups(this.Parent as FrameworkElement);

            if (visualStateGroups != null && visualStateGroups.Count > 0)
            {
                var visualStateGroup = visualStateGroups.FirstOrDefault(visualStateGroup1 => visualStateGroup1.Name == "CalculatorStates");
                if (visualStateGroup != null && visualStateGroup.States?.Count > 0)
                {
                    var doubleAnimation =
                      visualStateGroup.States.FirstOrDefault(visualState => visualState.Name == "OpenedKeyBoard")?.Storyboard
                          ?.Children.OfType<DoubleAnimation>().FirstOrDefault();
                    if (doubleAnimation != null)
                    {
                        // Example: visible bottom 640 and InputBlockYCoord 500 give -116, shifting
                        // content up 116; InputBlockYCoord 300 gives 84, which is clamped to 0 so
                        // content never moves down.
                        var animationTo = CurrentViewBottom - InputBlockYCoord - 256;
                        animationTo = animationTo > 0 ? 0 : animationTo;
                        doubleAnimation.To = animationTo;
                    }
                }
            }
            CurrentApplicationView.VisibleBoundsChanged += VisibleBoundsChanged;

            // The bottom margin equals the part of the frame below the visible bounds, so with a
            // frame of 700 and a visible bottom of 640 the pane sits 60 above the frame's bottom
            // edge.
            Margin = new Thickness(0, 0, 0, _currentContentFrame.ActualHeight - CurrentViewBottom);
            VisualStateManager.GoToState(CurrentContentFrame, "OpenedKeyBoard", false);

            IsCalculatorPaneOpen = true;
        }

        /// <summary>
        /// Undoes ShowPane: the pane stops following the visible bounds and the frame leaves its keyboard state.
        /// </summary>
        public void HidePane()
        {
            CurrentApplicationView.VisibleBoundsChanged -= VisibleBoundsChanged;
            Margin = new Thickness(0, 0, 0, 0);
            VisualStateManager.GoToState(CurrentContentFrame, "ClosedKeyBoard", false);

            IsCalculatorPaneOpen = false;
        }

        void VisibleBoundsChanged(ApplicationView sender, object args)
        {
            // Recomputes the same margin as ShowPane whenever the visible area changes while the
            // pane is open.
            Margin = new Thickness(0, 0, 0, _currentContentFrame.ActualHeight - CurrentViewBottom);
        }

        private void Button_OnClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            var tag = button?.Tag as string;
            if (tag == null)
            {
                return;
            }
            // Num and Func pass the button's Content as the character to insert; any other tag is
            // ignored.
            switch (tag)
            {
                case "Num":
                    {
                        ButtonNumberClick((string)button.Content);
                        break;
                    }
                case "Func":
                    {
                        ButtonFunctionClick((string)button.Content);
                        break;
                    }
                case "Point":
                    {
                        ButtonPointClick();
                        break;
                    }
                case "Equal":
                    {
                        ButtonEqualClick();
                        break;
                    }
                case "Back":
                    {
                        ButtonBackspaceClick();
                        break;
                    }
            }
        }

        private void ButtonNumberClick(string newChar)
        {
            // Only the number after the last operator is checked, so digit limits apply per
            // operand.
            string lastInputPart = TextString.Split('÷', '×', '‒', '+').LastOrDefault();
            string[] splittedByDesimalPoint = lastInputPart.Split(',');

            // A lone leading zero is replaced rather than extended, so "12+0" followed by "5"
            // becomes "12+5".
            if (lastInputPart.Length == 1 && lastInputPart[0] == '0')
            {
                TextString = TextString.Remove(TextString.Length - 1) + newChar;
                return;
            }
            // With no separator, digits are appended while the integer part has at most 8
            // characters, allowing 9 digits in total.
            if (splittedByDesimalPoint.Length == 1 && splittedByDesimalPoint[0].Length <= 8)
            {
                TextString += newChar;
                return;
            }
            // After a separator at most two fractional digits are kept: "3,4" plus "5" gives
            // "3,45", and a further digit is ignored.
            if (splittedByDesimalPoint.Length == 2 && splittedByDesimalPoint[1].Length <= 1)
            {
                TextString += newChar;
            }
        }

        private void ButtonFunctionClick(string newChar)
        {
            if (string.IsNullOrEmpty(TextString))
            {
                return;
            }

            // Splitting also on ',' makes the last part empty when the text ends in an operator or
            // a separator, so that character is replaced: "5+" followed by "×" becomes "5×".
            string lastInputPart = TextString.Split('÷', '×', '‒', '+', ',').LastOrDefault();

            if (lastInputPart.Length == 0)
            {
                TextString = TextString.Remove(TextString.Length - 1) + newChar;
                return;
            }

            TextString += newChar;
        }

        private void ButtonPointClick()
        {
            if (string.IsNullOrEmpty(TextString))
            {
                return;
            }

            string lastInputPart = TextString.Split('÷', '×', '‒', '+').LastOrDefault();
            string[] splittedByDesimalPoint = lastInputPart.Split(',');
            // A number that already has a separator cannot take a second one.
            if (splittedByDesimalPoint.Length > 1)
            {
                return;
            }

            if (lastInputPart.Length == 0)
            {
                // Right after an operator, a separator is given a leading zero, so "7+" becomes
                // "7+0,".
                TextString += "0,";
                return;
            }

            TextString += DesimalPointChar;
        }

        private void ButtonEqualClick()
        {
            // A trailing operator is dropped first so the operator and number lists line up.
            CheckLastSymbol();
            if (string.IsNullOrEmpty(TextString))
            {
                TextString = "0";
            }


            string[] numbers = TextString.Split('÷', '×', '‒', '+');
            List<char> funcs = _funcRegex.Replace(TextString, "").ToList();

            // если калькулятору не были переданы функции, то нет смысла их считать.
            if (funcs.Count == 0)
            {
                if (!string.IsNullOrEmpty(TextString))
                {
                    
                    var result = TextString.ParseDisplay();
                    result = CheckResultCalculating(result);
                    TextString = result.ToDisplayString("{0:0.##}");
                }
                return;
            }

            // funcs[i] is the operator between numbersList[i] and numbersList[i+1]; each pass
            // below folds such a pair into numbersList[i] and removes the operator, keeping that
            // alignment, and steps i back to recheck the shifted entries.
            List<double> numbersList = numbers.Select(DoubleExtensions.ParseDisplay).ToList();

            // Example "2+3×4": this pass turns [2,3,4] into [2,12] and leaves [+]; the next pass
            // gives 14.
            for (int i = 0; i < funcs.Count; i++)
            {
                if (funcs[i] == '÷' || funcs[i] == '×')
                {
                    numbersList[i] = CalculateFunction(funcs[i], numbersList[i], numbersList[i + 1]);

                    numbersList.RemoveAt(i + 1);
                    funcs.RemoveAt(i);

                    --i;
                }
            }

            for (int i = 0; i < funcs.Count; i++)
            {
                // 8210 - code of '‒'
                if (funcs[i] == '+' || funcs[i] == '‒')
                {
                    numbersList[i] = CalculateFunction(funcs[i], numbersList[i], numbersList[i + 1]);

                    numbersList.RemoveAt(i + 1);
                    funcs.RemoveAt(i);

                    --i;
                }
            }

            // After both passes a single number remains at index 0.
            numbersList[0] = CheckResultCalculating(numbersList[0]);
            TextString = numbersList[0].ToDisplayString("{0:0.##}");
        }

        private double CalculateFunction(char func, double first, double second)
        {
            double result = first;

            switch (func)
            {
                case '÷':
                    {
                        if (Math.Abs(second) < 0.01)
                        {
                            result = first * second;
                            break;
                        }
                        result = first / second;
                        break;
                    }
                case '×':
                    {
                        result = first * second;
                        break;
                    }
                case '‒':
                    {
                        result = first - second;
                        break;
                    }
                case '+':
                    {
                        result = first + second;
                        break;
                    }
            }

            return result;
        }

        private double CheckResultCalculating(double resultCalculating)
        {
            // NaN fails both comparisons above, so it is caught by the last check and also becomes
            // 0.
            if (resultCalculating < 0)
            {
                resultCalculating = 0;
            }
            if (resultCalculating > _limitMax)
            {
                resultCalculating = _limitMax;
            }
            if (double.IsNaN(resultCalculating))
            {
                resultCalculating = 0;
            }

            return resultCalculating;
        }

        private void CheckLastSymbol()
        {
            if (!String.IsNullOrEmpty(TextString))
            {
                // Only the four operator symbols are trimmed; a trailing separator is kept.
                if (TextString.Last() == '÷' || TextString.Last() == '×' || TextString.Last() == '‒' || TextString.Last() == '+')
                {
                    TextString = TextString.Remove(TextString.Length - 1);
                }
            }
        }
        
        private void ButtonBackspaceClick()
        {
            // Whitespace-only text is also left unchanged.
            if (!String.IsNullOrWhiteSpace(TextString))
            {
                TextString = TextString.Remove(TextString.Length - 1);
            }
        }

        public void SetTextFromInputBox(string text)
        {
            // A null text becomes empty, so the string methods used by the handlers never meet
            // null.
            TextString = text ?? String.Empty;
        }

        void SetMaxValueFromInputBox(double maxValue)
        {
            _limitMax = maxValue;
        }

        public void OnTextChanged(string text)
        {
            _textChangedEvent?.Invoke(this, new TextChangedEventEventArgs(text));
        }

        private void CalculatorInputPaneOnLoaded(object sender, RoutedEventArgs e)
        {
            // The handler is attached on load and detached on unload so that it follows the pane's
            // time in the visual tree.
            CurrentContentFrame.Navigated += CurrentContentFrameNavigated;
        }

        private void CalculatorInputPaneOnUnloaded(object sender, RoutedEventArgs e)
        {
            CurrentContentFrame.Navigated -= CurrentContentFrameNavigated;
        }

        private void CurrentContentFrameNavigated(object sender, Windows.UI.Xaml.Navigation.NavigationEventArgs e)
        {
            Margin = new Thickness(0, 0, 0, 0);
            // Any page navigation closes the pane and puts the frame into its ClosedKeyBoard
            // state.
            HidePane();
        }
    }


    
}
