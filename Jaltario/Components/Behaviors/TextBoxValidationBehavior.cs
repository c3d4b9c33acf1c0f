/*
 * Formats and filters TextBox input as it is typed, for digits-only text, card numbers, account
 * numbers and phone numbers, and in Auto mode guesses which of these is being entered from the
 * leading digits. Each TextChanged is routed by Type to one formatter, which reads the box's text,
 * strips it to digits (plus '•' for cards and accounts, '*' for phones), regroups it and writes it
 * back only when it differs. That write raises TextChanged again, and the second pass yields the
 * same text, which ends the cycle. Card input also sets AutoSubType from the number's prefix, and
 * the static Clear methods and CleatAuto turn formatted text back into raw characters.
 */
using System;
using System.Linq;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Jaltario.Components.Controls;
using Jaltario.Common.Utils;
using WinRTXamlToolkit.Interactivity;
using System.Text.RegularExpressions;

namespace Jaltario.Components.Behaviors
{
    public class TextBoxValidationBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// A closed range of fixed-length digit prefixes; IsMatch compares them as strings, which
        /// for digit strings of equal length orders them as numbers.
        /// </summary>
        private class StringRange
        {
            public string Min;
            public string Max;
        }

        /// <summary>
        /// Formatted card text from the previous pass, used by ProcessCardNumber to tell whether
        /// the text grew.
        /// </summary>
        private string _oldText = "";

        private static readonly Regex NumericRegex = new Regex("[^0-9]");
        private static readonly Regex CardAccountNumbeRegex = new Regex("[^•0-9]");
        private static readonly Regex PhoneNumberRegex = new Regex("[^0-9]");
        private static readonly Regex PhoneNumberNotEnabledRegex = new Regex("[^*0-9]");

        /// <summary>
        /// Five-digit prefixes that Auto mode treats as account numbers rather than Visa cards, and
        /// that give no card subtype in CheckCardSubType.
        /// </summary>
        private readonly StringRange[] _accountRanges =
        {
            new StringRange {Min = "40802", Max = "40821"},
            new StringRange {Min = "42301", Max = "42315"},
            new StringRange {Min = "42601", Max = "42615"},
        };

        /// <summary>
        /// Six-digit prefixes tested before the general '4' rule, so they give VisaSign instead of
        /// Visa.
        /// </summary>
        private readonly StringRange[] _visaSignRanges =
        {

            new StringRange {Min = "481779", Max = "481781"}
        };

        /// <summary>
        /// Four-digit prefixes that mark a number starting with '2' as Mir.
        /// </summary>
        private readonly StringRange[] _mirRanges =
        {

            new StringRange {Min = "2200", Max = "2204"}
        };

        /// <summary>
        /// Selects the formatter run on each text change; values not handled in OnTextChanged leave
        /// the text as typed.
        /// </summary>
        public TextBoxValidationType Type { get; set; }

        public bool IsUpperCase { get; set; }

        /// <summary>
        /// The type guessed in Auto mode; it stays Auto while the leading digits do not yet decide.
        /// </summary>
        public TextBoxValidationType AutoType
        {
            get { return _autoType; }
        }

        public CardSubType AutoSubType
        {
            get { return _autoSubType; }
            set { _autoSubType = value; }
        }

        private TextBoxValidationType _autoType;
        private CardSubType _autoSubType;

        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.TextChanged += OnTextChanged;
            this.AssociatedObject.SelectionChanged += OnSelectionChanged;
        }

        private void OnSelectionChanged(object sender, RoutedEventArgs routedEventArgs)
        {
            // Check Excepions
            var textBox = sender as TextBox;
            if (textBox == null)
                return;

            // For every type except CardNumber the caret is pinned to the end, so characters can
            // only be added or removed there; card entry keeps its caret placement because
            // ProcessCardNumber restores it after regrouping.
            if (Type != TextBoxValidationType.CardNumber && textBox.Text.Length > 0)
                if (textBox.SelectionStart != textBox.Text.Length)
                {
                    textBox.SelectionStart = textBox.Text.Length;
                }
        }

        private void OnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            // Check NullReferenceException
            var textBox = sender as TextBox;
            if (textBox == null)
                return;

            switch (Type)
            {
                case TextBoxValidationType.Numeric:
                    ProcessText(textBox);
                    break;
                case TextBoxValidationType.CardNumber:
                    // CheckCardSubType runs after the regrouping and reads the spaced text,
                    // stripping the spaces again.
                    ProcessCardNumber(textBox);
                    CheckCardSubType(textBox);
                    break;
                case TextBoxValidationType.AccountNumber:
                    ProcessAccountNumber(textBox);
                    break;
                case TextBoxValidationType.PhoneNumber:
                    ProcessPhoneNumber(textBox);
                    break;
                case TextBoxValidationType.Auto:
                    ProcessAuto(textBox);
                    break;
            }
        }

        private void ProcessText(TextBox tb)
        {
            var text = tb.Text;
            if (text.Length == 0)
                return;

            // Only Numeric changes the characters here; upper-casing is applied afterwards.
            switch (Type)
            {
                case TextBoxValidationType.Numeric:
                    text = NumericRegex.Replace(text, "");
                    break;
            }

            if (IsUpperCase)
                text = text.ToUpper();

            if (!tb.Text.Equals(text))
                tb.Text = text;
        }

        private void ProcessCardNumber(TextBox tb)
        {
            var text = tb.Text;
            var position = tb.SelectionStart;


            if (text.Length == 0)
                return;

            // Keeps digits and '•'; spaces left by an earlier pass are dropped, so grouping starts
            // fresh each time.
            text = CardAccountNumbeRegex.Replace(text, "");

            // At most 19 characters. Spaces go in at 4, 9 and 14, each index counting the spaces
            // already added, which gives groups of four: "1234567890123456" becomes "1234 5678
            // 9012 3456". Characters past the sixteenth stay in the last group.
            if (text.Length > 19)
            {
                text = text.Substring(0, 19);
            }

            if (text.Length > 4)
            {
                text = text.Insert(4, " ");
            }
            if (text.Length > 9)
            {
                text = text.Insert(9, " ");
            }
            if (text.Length > 14)
            {
                text = text.Insert(14, " ");
            }

            if (!tb.Text.Equals(text))
            {
                tb.Text = text;

                // position is the caret in the text before regrouping. If the text grew and the
                // character before the caret is a new separator, the caret skips it: after "1234",
                // typing 5 gives raw "12345" with caret 5, and the regrouped "1234 5" has a space
                // at index 4, so the caret moves to 6.
                if (text.Length > _oldText.Length && (position > 0 && position <= text.Length) && text[position - 1] == ' ')
                {
                    tb.SelectionStart = position + 1;
                }
                else
                {
                    tb.SelectionStart = position;
                }
            }

            // This is updated on every non-empty pass, including the second pass raised by the
            // write above.
            _oldText = text;
        }

        private static void ProcessAccountNumber(TextBox tb)
        {
            var text = tb.Text;

            if (text.Length == 0)
                return;

            // Uses the same character filter as cards, keeps at most 20 characters, and groups
            // them in fives with spaces at 5, 11 and 17: "40817810000000000001" becomes "40817
            // 81000 00000 00001".
            text = CardAccountNumbeRegex.Replace(text, "");

            if (text.Length > 20)
            {
                text = text.Substring(0, 20);
            }

            if (text.Length > 5)
            {
                text = text.Insert(5, " ");
            }
            if (text.Length > 11)
            {
                text = text.Insert(11, " ");
            }
            if (text.Length > 17)
            {
                text = text.Insert(17, " ");
            }

            if (!tb.Text.Equals(text))
                tb.Text = text;
        }

        /// <summary>
        /// Reverses both card and account grouping by keeping only digits and '•': "1234 5678"
        /// becomes "12345678".
        /// </summary>
        public static string ClearCardAccountNumberFormat(string input)
        {
            return CardAccountNumbeRegex.Replace(input, "");
        }

        private void CheckCardSubType(TextBox tb)
        {
            var text = ClearCardAccountNumberFormat(tb.Text);
            // The subtype is reset first, so empty or unmatched input leaves no stale brand
            // behind.
            _autoSubType = CardSubType.None;

            if (text.Length == 0)
                return;

            // '2' is Mir for 2200–2204. '4' is VisaSign for 481779–481781, None for account
            // prefixes, else Visa, even when too few digits exist to test the ranges. '5' is
            // MasterCard for a second digit 1–5 or a lone "5", VisaElectron for 6, else None. '6'
            // is Maestro for "6054…", exactly "605" or exactly "60", VisaElectron for a second
            // digit 7 or a lone "6", else None. Example: "6051" lacks 6054, has second digit 0 and
            // length 4, so it gives None.
            switch (text.First())
            {
                case '2':
                    if ((text.Length >= 4) && IsMatch(text, _mirRanges, 4))
                    {
                        _autoSubType = CardSubType.Mir;
                    }

                    else
                    {
                        _autoSubType = CardSubType.None;
                    }

                    break;
                case '4':
                    if ((text.Length >= 6) && IsMatch(text, _visaSignRanges, 6))
                    {
                        _autoSubType = CardSubType.VisaSign;
                        break;
                    }
                    if ((text.Length >= 5) && IsMatch(text, _accountRanges, 5))
                    {
                        _autoSubType = CardSubType.None;
                        break;
                    }
                    _autoSubType = CardSubType.Visa;
                    break;
                case '5':
                    if (text.Length >= 2)
                    {
                        if (text[1] >= '1' && text[1] <= '5')
                        {
                            _autoSubType = CardSubType.MasterCard;
                        }
                        else if (text[1] == '6')
                        {
                            _autoSubType = CardSubType.VisaElectron;
                        }
                        else
                        {
                            _autoSubType = CardSubType.None;
                        }
                    }
                    else
                        _autoSubType = CardSubType.MasterCard;
                    break;

                case '6':
                    if (text.Length >= 4 && text.StartsWith("6054"))
                    {
                        _autoSubType = CardSubType.Maestro;
                        break;
                    }

                    if (text.Length == 3 && text.StartsWith("605"))
                    {
                        _autoSubType = CardSubType.Maestro;
                        break;
                    }

                    if (text.Length >= 2)
                    {
                        if (text[1] == '7')
                        {
                            _autoSubType = CardSubType.VisaElectron;
                        }
                        else if (text.Length == 2 && text[1] == '0')
                        {
                            _autoSubType = CardSubType.Maestro;
                        }
                        else
                        {
                            _autoSubType = CardSubType.None;
                        }
                    }
                    else
                        _autoSubType = CardSubType.VisaElectron;
                    break;
                default:
                    _autoSubType = CardSubType.None;
                    break;
            }
        }

        private static void ProcessPhoneNumber(TextBox tb)
        {
            var text = tb.Text;
            if (text.Length == 0)
                return;

            // An opening bracket without a closing one means the ')' of a formatted number was
            // erased, and dropping the last character as well turns that backspace into deleting a
            // digit: "+7(912" becomes "+7(91", then digits "91", shown as "+7(91)".
            if (tb.Text.Contains("(") && !tb.Text.Contains(")"))
                text = tb.Text.Remove(tb.Text.Length - 1);
            else
                text = tb.Text;

            // The country prefix is removed wherever it appears, then every character other than
            // digits and '*' is filtered out.
            text = text.Replace("+7", "");

            if (tb.IsEnabled)
            {
                text = PhoneNumberNotEnabledRegex.Replace(text, "");
            }
            else
            {
                text = PhoneNumberNotEnabledRegex.Replace(text, "");
            }

            // Text reduced to nothing is written back as empty, clearing leftover symbols.
            if (text.Length == 0)
            {
                if (!tb.Text.Equals(text))
                    tb.Text = text;

                return;
            }

            char first = text.First();
            // A leading 7 or 8 followed by 9 is taken as a prefix before the number and dropped:
            // "89161234567" becomes "9161234567".
            if (first == '7' || first == '8')
            {
                if (text.Length > 1 && text[1] == '9')
                {
                    text = text.Remove(0, 1);
                }
            }

            first = text.First();
            // Beyond ten characters, a remaining leading 7 or 8 is dropped, and then the rest is
            // cut to ten.
            if (text.Length > 10)
            {
                if (first == '7' || first == '8')
                {
                    text = text.Remove(0, 1);
                }

                if (text.Length > 10)
                    text = text.Remove(10);
            }

            // Groups up to ten digits as +7(XXX)XXX-XX-XX, adding separators only as far as the
            // digits reach, with each Insert index counting earlier insertions. "9161" becomes
            // "+7(916)1" and "9161234567" becomes "+7(916)123-45-67"; one to three digits get the
            // closing bracket at once, as in "+7(91)".
            if (text.Length > 0 && text.Length < 4)
            {
                text = text.Insert(0, "+7");
                text = text.Insert(2, "(");
                text = text.Insert(text.Length, ")");
            }
            else if (text.Length > 3 && text.Length < 7)
            {
                text = text.Insert(0, "+7");
                text = text.Insert(2, "(");
                text = text.Insert(6, ")");
            }
            else if (text.Length > 6 && text.Length < 9)
            {
                text = text.Insert(0, "+7");
                text = text.Insert(2, "(");
                text = text.Insert(6, ")");
                text = text.Insert(10, "-");
            }
            else if (text.Length > 8)
            {
                text = text.Insert(0, "+7");
                text = text.Insert(2, "(");
                text = text.Insert(6, ")");
                text = text.Insert(10, "-");
                text = text.Insert(13, "-");
            }

            if (!tb.Text.Equals(text))
                tb.Text = text;
        }

        /// <summary>
        /// Turns formatted phone text back into digits and '*': "+7(916)123-45-67" gives
        /// "9161234567". A null input returns null.
        /// </summary>
        public static string ClearPhoneNumberFormat(string input)
        {
            if (input == null)
                return null;

            string result;

            if (input.Contains("(") && !input.Contains(")"))
                result = input.Remove(input.Length - 1);
            else
                result = input;

            result = result.Replace("+7", "");

            result = PhoneNumberNotEnabledRegex.Replace(result, "");

            // Over ten characters, a leading 7 or 8 is dropped with no further cut; otherwise the
            // result is cut to ten.
            if (result.Length > 10)
            {
                var first = result.First();
                if (first == '7' || first == '8')
                {
                    result = result.Substring(1, result.Length - 1);
                }
                else
                {
                    result = result.Remove(10);
                }
            }

            return result;
        }

        private void ProcessAuto(TextBox tb)
        {
            var text = tb.Text;
            if (text.Length == 0)
            {
                _autoType = TextBoxValidationType.Auto;
                _autoSubType = CardSubType.None;
                return;
            }

            // Clear
            if (_autoType == TextBoxValidationType.PhoneNumber)
            {
                text = ClearPhoneNumberFormat(text);
            }
            else if (_autoType == TextBoxValidationType.CardNumber)
            {
                text = ClearCardAccountNumberFormat(text);
            }
            else if (_autoType == TextBoxValidationType.AccountNumber)
            {
                text = ClearCardAccountNumberFormat(text);
            }

            // The guess is reset before classifying, so each pass decides afresh from the current
            // text and a changed prefix switches the type.
            _autoType = TextBoxValidationType.Auto;
            _autoSubType = CardSubType.None;

            if (text.Length == 0)
            {
                if (!tb.Text.Equals(text))
                    tb.Text = text;

                return;
            }

            // Card rules match CheckCardSubType, except that account prefixes select
            // AccountNumber. A 9, or a 7 or 8 followed by 9, selects PhoneNumber, and a lone "7",
            // "8" or "2" stays Auto until more digits decide.
            switch (text.First())
            {
                case '2':
                    if ((text.Length >= 4) && IsMatch(text, _mirRanges, 4))
                    {
                        _autoType = TextBoxValidationType.CardNumber;
                        _autoSubType = CardSubType.Mir;
                    }
                    else
                    {
                        _autoType = TextBoxValidationType.Auto;
                    }
                    break;
                case '4':
                    if ((text.Length >= 6) && IsMatch(text, _visaSignRanges, 6))
                    {
                        _autoType = TextBoxValidationType.CardNumber;
                        _autoSubType = CardSubType.VisaSign;
                        break;
                    }
                    if ((text.Length >= 5) && IsMatch(text, _accountRanges, 5))
                    {
                        _autoType = TextBoxValidationType.AccountNumber;
                        break;
                    }
                    _autoType = TextBoxValidationType.CardNumber;
                    _autoSubType = CardSubType.Visa;

                    break;
                case '5':
                    _autoType = TextBoxValidationType.CardNumber;
                    if (text.Length >= 2)
                    {
                        if (text[1] >= '1' && text[1] <= '5')
                        {
                            _autoSubType = CardSubType.MasterCard;
                        }
                        else if (text[1] == '6')
                        {
                            _autoSubType = CardSubType.VisaElectron;
                        }
                        else
                        {
                            _autoSubType = CardSubType.None;
                        }
                    }
                    else
                        _autoSubType = CardSubType.MasterCard;
                    break;

                case '6':
                    _autoType = TextBoxValidationType.CardNumber;
                    if (text.Length >= 4 && text.StartsWith("6054"))
                    {
                        _autoSubType = CardSubType.Maestro;
                        break;
                    }

                    if (text.Length == 3 && text.StartsWith("605"))
                    {
                        _autoSubType = CardSubType.Maestro;
                        break;
                    }

                    if (text.Length >= 2)
                    {
                        if (text[1] == '7')
                        {
                            _autoSubType = CardSubType.VisaElectron;
                        }
                        else if (text.Length == 2 && text[1] == '0')
                        {
                            _autoSubType = CardSubType.Maestro;
                        }
                        else
                        {
                            _autoSubType = CardSubType.None;
                        }
                    }
                    else
                        _autoSubType = CardSubType.VisaElectron;
                    break;
                case '7':
                    if (text.Length >= 2 && text[1] == '9')
                    {
                        _autoType = TextBoxValidationType.PhoneNumber;
                    }
                    else
                    {
                        _autoType = TextBoxValidationType.Auto;
                    }
                    break;
                case '8':
                    if (text.Length >= 2 && text[1] == '9')
                    {
                        _autoType = TextBoxValidationType.PhoneNumber;
                    }
                    else
                    {
                        _autoType = TextBoxValidationType.Auto;
                    }
                    break;
                case '9':
                    _autoType = TextBoxValidationType.PhoneNumber;
                    break;

                default:
                    _autoType = TextBoxValidationType.Auto;
                    break;
            }

            // The chosen formatter reads tb.Text itself, not the stripped text. Its write raises
            // TextChanged, the next pass strips the formatted text and classifies it as the same
            // type, and the formatter then has nothing to change.
            if (_autoType == TextBoxValidationType.PhoneNumber)
            {
                ProcessPhoneNumber(tb);
            }
            else if (_autoType == TextBoxValidationType.CardNumber)
            {
                ProcessCardNumber(tb);
            }
            else if (_autoType == TextBoxValidationType.AccountNumber)
            {
                ProcessAccountNumber(tb);
            }
            else
            {
                // For undecided input the stripped text is written back, so separators from an
                // abandoned guess are removed: "2200 1" edited to "2300 1" is no longer Mir and
                // becomes "23001".
                if (!tb.Text.Equals(text))
                    tb.Text = text;
            }
        }

        /// <summary>
        /// Returns true when the first count characters fall inside any range, both ends included;
        /// callers first check that input has at least count characters. Example: "40815…" with
        /// count 5 gives "40815", which lies between "40802" and "40821".
        /// </summary>
        private static bool IsMatch(string input, StringRange[] ranges, int count)
        {
            foreach (var range in ranges)
            {
                string data = input.Substring(0, count);

                if (data.CompareTo(range.Min) >= 0 && data.CompareTo(range.Max) <= 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Strips formatting according to the given type, for example the AutoType found in Auto
        /// mode; any other type returns the input unchanged.
        /// </summary>
        public static string CleatAuto(string input, TextBoxValidationType type)
        {
            if (type == TextBoxValidationType.CardNumber || type == TextBoxValidationType.AccountNumber)
            {
                return ClearCardAccountNumberFormat(input);
            }
            else if (type == TextBoxValidationType.PhoneNumber)
            {
                return ClearPhoneNumberFormat(input);
            }

            return input;
        }
    }
}
