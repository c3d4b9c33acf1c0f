/*
 * Hosts one masked input for a transfer recipient, which can be a phone, card or account number,
 * typed freely in Auto mode or in a box for a fixed type. Each edit comes from the box's attached
 * TextBoxInputMaskExBehavior through OriginalTextChanged into MaskedBehaviorOriginalTextChanged.
 * There AutoDetectType classifies the digits, AutoType and CardSubType are updated, and
 * CheckValidation sets TextComplete. SearchText goes the other way: setting it pushes text into
 * the current behavior. Changing ValidationType moves the behavior to the text box for that type,
 * clears the text and switches visual states and focus.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Jaltario.Common.Utils;
using Jaltario.Components.Behaviors;
using WinRTXamlToolkit.Interactivity;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;

namespace Jaltario.Components.Controls
{
    public sealed partial class P2PTransferControl
    {
        public string SearchText
        {
            get { return (string)GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }

        public static readonly DependencyProperty SearchTextProperty =
            DependencyProperty.Register("SearchText", typeof(string), typeof(P2PTransferControl), new PropertyMetadata(null, new PropertyChangedCallback(SearchTextChangedCallback)));

        /// <summary>
        /// Setting the same string again does nothing because of this guard, so a write that
        /// repeats the current value does not re-apply text to the behavior.
        /// </summary>
        private static void SearchTextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((string)e.OldValue == (string)e.NewValue)
                return;

            var depObj = d as P2PTransferControl;
            if (depObj != null)
            {
                var value = (string)e.NewValue;
                depObj.OnSearchTextValueChanged(value);
            }
        }

        /// <summary>
        /// A null value is ignored rather than cleared, and the close button is shown only while
        /// the text is non-empty.
        /// </summary>
        private void OnSearchTextValueChanged(string value)
        {
            if (CurrentTextBox == null)
                return;
            if (value == null)
                return;

            CurrentBehavior.SetText(value);
            CloseButton.Visibility = string.IsNullOrEmpty(value) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Always resolves from the current ValidationType, so after ValidationType changes it
        /// already points at the new box.
        /// </summary>
        private TextBox CurrentTextBox
        {
            get { return GetTextBox(ValidationType); }
        }

        /// <summary>
        /// Each of the four validation types has its own named text box from the XAML, and any
        /// other enum value throws.
        /// </summary>
        private TextBox GetTextBox(TextBoxValidationType type)
        {
            switch (type)
            {
                case TextBoxValidationType.Auto:
                    return MagicAutoBox;

                case TextBoxValidationType.PhoneNumber:
                    return MagicContactBox;

                case TextBoxValidationType.CardNumber:
                    return MagicCardBox;

                case TextBoxValidationType.AccountNumber:
                    return MagicAccountBox;
            }

            throw new ArgumentOutOfRangeException("type", type, null);
        }

        private TextBoxInputMaskExBehavior CurrentBehavior
        {
            get { return GetBehavior(ValidationType); }
        }

        /// <summary>
        /// Returns the behavior already attached to the type's box when there is one. Otherwise it
        /// builds a new, unattached behavior whose mask and validation regex come from the matching
        /// helper; Auto gets no mask here because AutoSelectHeader sets one later. A new instance
        /// only takes effect once BuildupBehavior attaches it.
        /// </summary>
        private TextBoxInputMaskExBehavior GetBehavior(TextBoxValidationType type)
        {
            var existBehavior = Interaction.GetBehaviors(GetTextBox(type)).FirstOrDefault(b => b is TextBoxInputMaskExBehavior) as TextBoxInputMaskExBehavior;
            if (existBehavior != null)
                return existBehavior;

            const ShowMaskType showMaskType = ShowMaskType.EmptyWithoutMask;
            switch (type)
            {
                case TextBoxValidationType.Auto:
                    return new TextBoxInputMaskExBehavior
                    {
                        ShowMaskType = showMaskType
                    };

                case TextBoxValidationType.PhoneNumber:
                    return new TextBoxInputMaskExBehavior
                    {
                        ShowMaskType = showMaskType,
                        InputMask = PhoneNumberHelper.Pattern,
                        InputValidationRegexString = PhoneNumberHelper.RegexString,
                    };

                case TextBoxValidationType.CardNumber:
                    return new TextBoxInputMaskExBehavior
                    {
                        ShowMaskType = showMaskType,
                        InputMask = CardNumberHelper.Pattern,
                        InputValidationRegexString = CardNumberHelper.RegexString,
                    };

                case TextBoxValidationType.AccountNumber:
                    return new TextBoxInputMaskExBehavior
                    {
                        ShowMaskType = showMaskType,
                        InputMask = AccountNumberHelper.Pattern,
                        InputValidationRegexString = AccountNumberHelper.RegexString,
                    };
            }

            throw new ArgumentOutOfRangeException("type", type, null);
        }

        /// <summary>
        /// Mirrors the raw, masked Text of whichever box raised TextChanged, while SearchText holds
        /// the unmasked value.
        /// </summary>
        public string FormattedText
        {
            get { return (string)GetValue(FormattedTextProperty); }
            private set { SetValue(FormattedTextProperty, value); }
        }

        public static readonly DependencyProperty FormattedTextProperty =
            DependencyProperty.Register("FormattedText", typeof(string), typeof(P2PTransferControl), new PropertyMetadata(null));

        public TextBoxValidationType ValidationType
        {
            get { return (TextBoxValidationType)GetValue(ValidationTypeProperty); }
            set { SetValue(ValidationTypeProperty, value); }
        }

        public static readonly DependencyProperty ValidationTypeProperty =
            DependencyProperty.Register("ValidationType", typeof(TextBoxValidationType), typeof(P2PTransferControl), new PropertyMetadata(TextBoxValidationType.Auto, new PropertyChangedCallback(ValidationTypeChangedCallback)));

        private static void ValidationTypeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((TextBoxValidationType)e.OldValue == (TextBoxValidationType)e.NewValue)
                return;

            var depObj = d as P2PTransferControl;
            if (depObj != null)
            {
                var value = (TextBoxValidationType)e.NewValue;
                depObj.OnValidationTypeValueChanged(value);
            }
        }

        /// <summary>
        /// The behavior must be attached before SearchText is cleared, so that the clear reaches
        /// the new box. Clearing does nothing if SearchText is already empty, because the change
        /// callback ignores equal values.
        /// </summary>
        private void OnValidationTypeValueChanged(TextBoxValidationType newValue)
        {
            BuildupBehavior(CurrentTextBox, CurrentBehavior);
            SearchText = "";

            // Two states are set: one named "Header" plus the type name for the header, and one
            // named after the type itself, for example "HeaderCardNumber" and "CardNumber".
            VisualStateManager.GoToState(this, string.Format("Header{0}", ValidationType), true);
            VisualStateManager.GoToState(this, ValidationType.ToString(), true);

            // In Auto mode focus goes to AutoSelector rather than to the text box.
            if (newValue == TextBoxValidationType.Auto)
                AutoSelector.Focus(FocusState.Programmatic);
            else
            CurrentTextBox.Focus(FocusState.Programmatic);
            CardSubType = CardSubType.Unknown;
        }

        public TextBoxValidationType AutoType
        {
            get { return (TextBoxValidationType)GetValue(AutoTypeProperty); }
            set { SetValue(AutoTypeProperty, value); }
        }

        public static readonly DependencyProperty AutoTypeProperty =
            DependencyProperty.Register("AutoType", typeof(TextBoxValidationType), typeof(P2PTransferControl), new PropertyMetadata(TextBoxValidationType.Auto, new PropertyChangedCallback(AutoTypeChangedCallback)));

        private static void AutoTypeChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((TextBoxValidationType)e.OldValue == (TextBoxValidationType)e.NewValue)
                return;

            var depObj = d as P2PTransferControl;
            if (depObj != null)
            {
                var value = (TextBoxValidationType)e.NewValue;
                depObj.OnAutoTypeValueChanged(value);
            }
        }

        /// <summary>
        /// Runs only when detection in Auto mode yields a different type. It changes the Auto box's
        /// mask to that type's pattern, and any other value returns the box to no mask.
        /// </summary>
        private void OnAutoTypeValueChanged(TextBoxValidationType newValue)
        {
            switch (newValue)
            {
                case TextBoxValidationType.PhoneNumber:
                    AutoSelectHeader(newValue, PhoneNumberHelper.Pattern);
                    break;

                case TextBoxValidationType.CardNumber:
                    AutoSelectHeader(newValue, CardNumberHelper.Pattern);
                    break;

                case TextBoxValidationType.AccountNumber:
                    AutoSelectHeader(newValue, AccountNumberHelper.Pattern);
                    break;

                default:
                    AutoSelectHeader(TextBoxValidationType.Auto, "");
                    break;
            }
        }

        /// <summary>
        /// Set from AutoDetectType on each edit in Auto or CardNumber mode, and reset to Unknown on
        /// a type switch or when the close button is tapped.
        /// </summary>
        public CardSubType CardSubType
        {
            get { return (CardSubType)GetValue(CardSubTypeProperty); }
            set { SetValue(CardSubTypeProperty, value); }
        }

        public static readonly DependencyProperty CardSubTypeProperty =
            DependencyProperty.Register("CardSubType", typeof(CardSubType), typeof(P2PTransferControl), new PropertyMetadata(CardSubType.Unknown));

        /// <summary>
        /// Recomputed by CheckValidation after each edit from the length of SearchText; it is not
        /// set when SearchText is written directly.
        /// </summary>
        public bool TextComplete
        {
            get { return (bool)GetValue(TextCompleteProperty); }
            set { SetValue(TextCompleteProperty, value); }
        }

        public static readonly DependencyProperty TextCompleteProperty =
            DependencyProperty.Register("TextComplete", typeof(bool), typeof(P2PTransferControl), new PropertyMetadata(false));

        public bool ShowAccount
        {
            get { return (bool)GetValue(ShowAccountProperty); }
            set { SetValue(ShowAccountProperty, value); }
        }

        public static readonly DependencyProperty ShowAccountProperty =
            DependencyProperty.Register("ShowAccount", typeof(bool), typeof(P2PTransferControl), new PropertyMetadata(true, new PropertyChangedCallback(ShowAccountChangedCallback)));

        /// <summary>
        /// No equality guard here, so the visibility is reapplied on every change.
        /// </summary>
        private static void ShowAccountChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((P2PTransferControl)d).ShowAccountChangedCallback((bool)e.NewValue);
        }

        /// <summary>
        /// TypeAccount is checked for null; TypeAccountLoaded applies the same rule when the
        /// element loads, so either order gives the same visibility.
        /// </summary>
        private void ShowAccountChangedCallback(bool newValue)
        {
            if (TypeAccount != null)
                TypeAccount.Visibility = newValue ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Sticky override used by AutoDetectType: a "+7" phone prefix sets it to PhoneNumber, and
        /// only empty or whitespace input sets it back to Auto.
        /// </summary>
        private TextBoxValidationType _forceValidationType;

        public P2PTransferControl()
        {
            InitializeComponent();
            // Attaches the Auto box's behavior at start-up, since the default ValidationType
            // (Auto) never raises the change callback.
            BuildupBehavior(CurrentTextBox, CurrentBehavior);
        }

        /// <summary>
        /// Clearing returns these properties to their defaults, which runs their change callbacks
        /// when the value differs. ShowAccount, TextComplete and FormattedText are left as they
        /// are.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            ClearValue(SearchTextProperty);
            ClearValue(ValidationTypeProperty);
            ClearValue(AutoTypeProperty);
            ClearValue(CardSubTypeProperty);
        }

        private void MagicBoxOnTextChanged(object sender, TextChangedEventArgs textChangedEventArgs)
        {
            var textBox = sender as TextBox;
            if (textBox == null) return;

            FormattedText = textBox.Text;
        }

        /// <summary>
        /// Keeps at most one mask behavior per box: the old one is unsubscribed and removed before
        /// the new one is subscribed and added. When the box already holds newBehavior, as in the
        /// constructor, the same instance is removed and re-added, which leaves a single
        /// subscription.
        /// </summary>
        private void BuildupBehavior(DependencyObject textBox, TextBoxInputMaskExBehavior newBehavior)
        {
            var behaviors = Interaction.GetBehaviors(textBox);
            var exBehavior = (TextBoxInputMaskExBehavior)behaviors.FirstOrDefault(b => b is TextBoxInputMaskExBehavior);
            if (exBehavior != null)
            {
                exBehavior.OriginalTextChanged -= MaskedBehaviorOriginalTextChanged;
                behaviors.Remove(exBehavior);
            }

            if (newBehavior == null)
                return;
            newBehavior.OriginalTextChanged += MaskedBehaviorOriginalTextChanged;
            behaviors.Add(newBehavior);
        }

        /// <summary>
        /// In Auto mode AutoType is assigned before SearchText, because its change handler
        /// (AutoSelectHeader) writes SearchText from the behavior. The later assignment then leaves
        /// the stripped text from detection in place. In a fixed mode the behavior's own text is
        /// kept and only the card subtype is taken from detection.
        /// </summary>
        private void MaskedBehaviorOriginalTextChanged(object sender, string newValue)
        {
            var validationAndSubType = AutoDetectType(newValue, out var originText);
            TextBoxValidationType type;
            if (ValidationType == TextBoxValidationType.Auto)
            {
                AutoType = validationAndSubType.Item1;
                CardSubType = validationAndSubType.Item2;
                type = AutoType;
                SearchText = originText;
            }
            else
            {
                if (ValidationType == TextBoxValidationType.CardNumber)
                    CardSubType = validationAndSubType.Item2;
                type = ValidationType;
                SearchText = newValue;
            }
            CheckValidation(type);
        }

        /// <summary>
        /// Phone and account numbers must reach exactly their maximum length, while a card is
        /// complete at the minimum length or more. Auto and any other type is never complete.
        /// </summary>
        private void CheckValidation(TextBoxValidationType type)
        {
            switch (type)
            {
                case TextBoxValidationType.PhoneNumber:
                    TextComplete = SearchText.Length == PhoneNumberHelper.NumberMaxLength;
                    break;

                case TextBoxValidationType.CardNumber:
                    TextComplete = SearchText.Length >= CardNumberHelper.NumberMinLength;
                    break;

                case TextBoxValidationType.AccountNumber:
                    TextComplete = SearchText.Length == AccountNumberHelper.NumberMaxLength;
                    break;

                default:
                    TextComplete = false;
                    break;
            }
        }

        /// <summary>
        /// Changing InputMask reformats the Auto box for the detected type. Its unmasked text is
        /// then read back into SearchText.
        /// </summary>
        private void AutoSelectHeader(TextBoxValidationType validationType, string pattern)
        {
            VisualStateManager.GoToState(this, string.Format("Header{0}", validationType), true);
            var autoBehavior = GetBehavior(TextBoxValidationType.Auto);
            autoBehavior.InputMask = pattern;
            SearchText = autoBehavior.GetOriginText();
        }

        /// <summary>
        /// Classifies the input by its first character after dashes and spaces are removed, and
        /// returns the type with a card subtype. The out value is the stripped text, with a phone
        /// prefix also removed when one is recognised. Prefix checks that need more digits than
        /// were typed fall back to partial guesses.
        /// </summary>
        private Tuple<TextBoxValidationType, CardSubType> AutoDetectType(string input, out string result)
        {
            result = input;
            if (string.IsNullOrWhiteSpace(result))
            {
                _forceValidationType = TextBoxValidationType.Auto;
                return Tuple.Create(_forceValidationType, CardSubType.Unknown);
            }

            var type = TextBoxValidationType.Auto;
            var subType = CardSubType.Unknown;
            // For example "5 1-2" becomes "512" before the first character is inspected.
            result = result.Replace("-", "").Replace(" ", "");
            switch (result.First())
            {
                // '2' is a card only when the first four digits fall in a MIR range; shorter input
                // stays Auto.
                case '2':
                    if (result.Length >= 4 && IsMatch(result, CardNumberHelper.MirRanges, 4))
                    {
                        type = TextBoxValidationType.CardNumber;
                        subType = CardSubType.MIR;
                    }
                    else
                        type = TextBoxValidationType.Auto;
                    break;

                // '4' is tested in order: six digits in a VISA range give a card; otherwise five
                // digits in an account range give an account, or Auto when ShowAccount is off.
                // Anything else, including fewer than five digits, gives a VISA card.
                case '4':
                    if (result.Length >= 6 && IsMatch(result, CardNumberHelper.VisaSignRanges, 6))
                    {
                        type = TextBoxValidationType.CardNumber;
                        subType = CardSubType.VISA;
                    }
                    else if (result.Length >= 5 && IsMatch(result, AccountNumberHelper.AccountRanges, 5))
                        type = ShowAccount ? TextBoxValidationType.AccountNumber : TextBoxValidationType.Auto;
                    else
                    {
                        type = TextBoxValidationType.CardNumber;
                        subType = CardSubType.VISA;
                    }
                    break;

                // The second digit decides: 1 to 5 is MC; 6, 7, 8 or 0 is MAESTRO; 9 is Unknown. A
                // lone "5" is treated as MC.
                case '5':
                    type = TextBoxValidationType.CardNumber;
                    if (result.Length >= 2)
                    {
                        if (result[1] >= '1' && result[1] <= '5')
                            subType = CardSubType.MC;
                        else if (result[1] == '6' || result[1] == '7' || result[1] == '8' || result[1] == '0')
                            subType = CardSubType.MAESTRO;
                        else
                            subType = CardSubType.Unknown;
                    }
                    else
                        subType = CardSubType.MC;
                    break;

                // Traced cases: "6054…" and exactly "605" or "60" give ELCART, and "63…" or "67…"
                // give MAESTRO. "6053" gives Unknown, because its second digit is '0' but its
                // length is not 2. A lone "6" gives MAESTRO.
                case '6':
                    type = TextBoxValidationType.CardNumber;
                    if (result.Length >= 4 && result.StartsWith("6054"))
                        subType = CardSubType.ELCART;
                    else if (result.Length == 3 && result.StartsWith("605"))
                        subType = CardSubType.ELCART;
                    else if (result.Length >= 2)
                    {
                        if (result[1] == '7' || result[1] == '3')
                            subType = CardSubType.MAESTRO;
                        else if (result.Length == 2 && result[1] == '0')
                            subType = CardSubType.ELCART;
                        else
                            subType = CardSubType.Unknown;
                    }
                    else
                        subType = CardSubType.MAESTRO;
                    break;

                // A leading 7 or 8 followed by 9 is a national prefix. For example "89…" drops the
                // first digit, and the rest becomes a phone number only if PhoneNumberHelper.Check
                // accepts it; otherwise the type stays Auto with the text unchanged.
                case '7':
                case '8':
                    if (result.ElementAtOrDefault(1) == '9')
                    {
                        var newResult = result.Substring(1);
                        if (PhoneNumberHelper.Check(newResult))
                        {
                            result = newResult;
                            type = TextBoxValidationType.PhoneNumber;
                        }
                    }
                    break;

                // A leading 9 is checked as a phone number as it stands, with no prefix removed.
                case '9':
                    if (PhoneNumberHelper.Check(result))
                        type = TextBoxValidationType.PhoneNumber;
                    break;

                // "+7" followed by at least one character drops both prefix characters. A match
                // sets the sticky _forceValidationType instead of the local type, so later edits
                // stay a phone number until the input is blank.
                case '+':
                    if (result.ElementAtOrDefault(1) == '7' && result.Length >= 3)
                    {
                        var newResult = result.Substring(2);
                        if (PhoneNumberHelper.Check(newResult))
                        {
                            result = newResult;
                            _forceValidationType = TextBoxValidationType.PhoneNumber;
                        }
                    }
                    break;

                default:
                    type = TextBoxValidationType.Auto;
                    break;
            }

            // The override wins over whatever the first-character switch decided, including card
            // results.
            if (_forceValidationType != TextBoxValidationType.Auto)
                type = _forceValidationType;

            // Input longer than the type's maximum falls back to Auto. For cards the subtype is
            // reset as well, so an over-long card number reports Unknown.
            if (type == TextBoxValidationType.PhoneNumber && result.Length > PhoneNumberHelper.NumberMaxLength)
                type = TextBoxValidationType.Auto;
            if (type == TextBoxValidationType.CardNumber && result.Length > CardNumberHelper.NumberMaxLength)
            {
                type = TextBoxValidationType.Auto;
                subType = CardSubType.Unknown;
            }
            if (type == TextBoxValidationType.AccountNumber && result.Length > AccountNumberHelper.NumberMaxLength)
                type = TextBoxValidationType.Auto;

            return Tuple.Create(type, subType);
        }

        /// <summary>
        /// Compares only the first count characters, so callers must make sure input has at least
        /// that many. For digit strings of equal length, ordinal order matches numeric order, so
        /// "4276" falls within a range from "4000" to "4999".
        /// </summary>
        private static bool IsMatch(string input, IEnumerable<StringRange> ranges, int count)
        {
            var currentSubstring = input.Substring(0, count);
            return ranges.Any(range => string.Compare(currentSubstring, range.Min, StringComparison.Ordinal) >= 0
                && string.Compare(currentSubstring, range.Max, StringComparison.Ordinal) <= 0);
        }

        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        private void TypePhoneTap(object sender, TappedRoutedEventArgs e)
        {
            TypeTap(TextBoxValidationType.PhoneNumber);
        }

        public void TypeCardTap(object sender, TappedRoutedEventArgs e)
        {
            TypeTap(TextBoxValidationType.CardNumber);
        }

        [SuppressMessage("ReSharper", "UnusedMember.Local")]
        private void TypeAccountTap(object sender, TappedRoutedEventArgs e)
        {
            TypeTap(TextBoxValidationType.AccountNumber);
        }

        /// <summary>
        /// Tapping the type that is already selected switches back to Auto; otherwise the tapped
        /// type is selected. The text is cleared while the old box is still current, before the
        /// switch.
        /// </summary>
        private void TypeTap(TextBoxValidationType type)
        {
            SearchText = "";
            ValidationType = ValidationType == type ? TextBoxValidationType.Auto : type;
        }

        /// <summary>
        /// Also reveals MagicBoxPanel, so the input panel becomes visible when this element loads.
        /// </summary>
        private void TypeAccountLoaded(object sender, RoutedEventArgs e)
        {
            var textBlock = sender as TextBlock;
            if (textBlock != null)
                textBlock.Visibility = ShowAccount ? Visibility.Visible : Visibility.Collapsed;

            MagicBoxPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Clears through the behavior rather than through SearchText, so the new text arrives in
        /// the usual way from the behavior. The subtype is reset here directly.
        /// </summary>
        private void CloseButtonOnClick(object sender, TappedRoutedEventArgs e)
        {
            CurrentBehavior.SetText(string.Empty);
            CurrentTextBox.Focus(FocusState.Programmatic);
            CardSubType = CardSubType.Unknown;
        }
    }
}
