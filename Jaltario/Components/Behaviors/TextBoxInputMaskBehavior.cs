/*
 * Keeps a TextBox's text shaped by an input mask: a MaskedTextProvider built from InputMask holds
 * the entered characters, and each edit goes through it before the box is rewritten with its
 * display string. Typed characters reach the behavior through TextChanged, where the characters
 * added since the last written text are found by diffing and inserted at the caret remembered from
 * before the edit. Space, Backspace and Delete are suppressed on KeyDown and applied to the
 * provider directly. _lastText and _lastSelectionStart tie these paths together, since each
 * rewrite records what the box shows and where the caret belongs. With no mask, the same paths
 * edit a plain string, _notFormatedText, in place of the provider.
 */
using Jaltario.Core.Extensions;
using Jaltario.Core.MaskedText;
using Jaltario.Utils.Statics;
using Windows.System;
using Windows.UI;
using Windows.UI.Text;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using WinRTXamlToolkit.Interactivity;
using System;
using System.Text.RegularExpressions;
using Jaltario.Utils;

namespace Jaltario.Components.Behaviors
{
    public class TextBoxInputMaskBehavior: Behavior<TextBox>
    {
        #region DependencyProperty

        public static readonly DependencyProperty InputMaskProperty = DependencyProperty.Register("InputMask", typeof(string), typeof(TextBoxInputMaskBehavior), new PropertyMetadata(string.Empty, OnInputMaskPropertyChanged));

        public string InputMask
        {
            get { return (string)GetValue(InputMaskProperty); }
            set { SetValue(InputMaskProperty, value); }
        }

        private static void OnInputMaskPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as TextBoxInputMaskBehavior)?.OnInputMaskPropertyChanged(args.OldValue as string, args.NewValue as string);
        }

        private void OnInputMaskPropertyChanged(string oldValue, string newValue)
        {
            if (string.Equals(oldValue, newValue))
            {
                return;
            }

            // The entered characters are read before InitProvider replaces the provider, so they
            // carry over into the new mask, or into the plain buffer when the mask is cleared.
            string text = GetOriginText();
            InitProvider(text);
        }

        /// <summary>
        /// Read only when a provider is built, so a change takes effect at the next mask change or
        /// Loaded.
        /// </summary>
        public static readonly DependencyProperty PromptCharProperty = DependencyProperty.Register("PromptChar", typeof(char), typeof(TextBoxInputMaskBehavior), new PropertyMetadata('_'));

        public char PromptChar
        {
            get { return (char)GetValue(PromptCharProperty); }
            set { SetValue(PromptCharProperty, value); }
        }

        /// <summary>
        /// Like PromptChar, copied into the provider only when it is built.
        /// </summary>
        public static readonly DependencyProperty ResetOnSpaceProperty = DependencyProperty.Register("ResetOnSpace", typeof(bool), typeof(TextBoxInputMaskBehavior), new PropertyMetadata(false));

        public bool ResetOnSpace
        {
            get { return (bool)GetValue(ResetOnSpaceProperty); }
            set { SetValue(ResetOnSpaceProperty, value); }
        }

        public static readonly DependencyProperty InputValidationRegexStringProperty = DependencyProperty.Register("InputValidationRegexString", typeof(string), typeof(TextBoxInputMaskBehavior), new PropertyMetadata(null, OnInputValidationRegexStringPropertyChanged));

        public string InputValidationRegexString
        {
            get { return (string)GetValue(InputValidationRegexStringProperty); }
            set { SetValue(InputValidationRegexStringProperty, value); }
        }

        private static void OnInputValidationRegexStringPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TextBoxInputMaskBehavior)?.OnInputValidationRegexStringPropertyChanged(e.NewValue as string);
        }


        private void OnInputValidationRegexStringPropertyChanged(string newValue)
        {
            // Matches of this pattern are removed from inserted text, so the pattern describes
            // what to reject rather than what to accept; null or empty turns filtering off.
            Regex = string.IsNullOrEmpty(newValue) ? null : new Regex(newValue);
        }

        #endregion

        /// <summary>
        /// Null while InputMask is empty; every edit path then falls back to _notFormatedText.
        /// </summary>
        public MaskedTextProvider Provider { get; private set; }

        public ShowMaskType ShowMaskType { get; set; }

        public bool ShowMaskOnFocusOnly { get; set; }

        public bool IsHideKeyboard { get; set; } = true;

        /// <summary>
        /// Returns the provider's rendering of the entered text when a mask is active, otherwise
        /// the box text as shown.
        /// </summary>
        public string GetOriginText()
        {
            if (Provider != null)
            {
                return Provider.ToString(false, false);
            }

            return AssociatedObject?.Text;
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Run directly once so a TextBox that has already loaded still gets its provider; the
            // Loaded handler repeats this on each later load.
            AssociatedObjectLoaded(null, null);
            AssociatedObject.Loaded += AssociatedObjectLoaded;
            AssociatedObject.KeyDown += AssociatedObjectPreviewKeyDown;
            AssociatedObject.TextChanged += AssociatedObjectTextChanged;
            AssociatedObject.SelectionChanged += AssociatedObjectSelectionChanged;
            AssociatedObject.GotFocus += AssociatedObjectGotFocus;
            AssociatedObject.LostFocus += AssociatedObjectLostFocus;
        }

        private void AssociatedObjectLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // The original brush is kept once, so focus can restore it after it was made
            // transparent, and a later Loaded does not keep the transparent one.
            _foreground = _foreground ?? AssociatedObject.Foreground;
            InitProvider(AssociatedObject.Text);

            if (!ShowMaskOnFocusOnly)
            {
                return;
            }

            string inputtedText = GetOriginText();

            // An empty box is hidden by a transparent brush until focus restores _foreground.
            if (string.IsNullOrEmpty(inputtedText))
            {
                AssociatedObject.Foreground = new SolidColorBrush(Colors.Transparent);
            }
        }

        private void InitProvider(string text)
        {

            if (string.IsNullOrEmpty(InputMask))
            {
                // GetOriginText is read while the old provider still exists, so its entered
                // characters become the plain buffer.
                _notFormatedText = GetOriginText();

                Provider = null;
            }
            else
            {
                Provider = new MaskedTextProvider(InputMask, DoubleExtensions.DisplayCulture) { PromptChar = PromptChar, ResetOnSpace = ResetOnSpace };

                if (!string.IsNullOrEmpty(text))
                {
                    Provider.TolerantSet(text);
                }
            }

            // toEnd places the caret on the first unassigned edit position once the text is
            // rewritten.
            UpdateText(true);
        }

        private void AssociatedObjectSelectionChanged(object sender, RoutedEventArgs e)
        {
            // Clamps the caret into the editable range; SetSelectionStart decides whether it
            // becomes the insertion point.
            SetSelectionStart(AssociatedObject.SelectionStart);
        }

        private void AssociatedObjectTextChanged(object sender, TextChangedEventArgs e)
        {
            // A box that grew, or kept its length, may hold new characters; a shorter box, or one
            // with no difference, is re-synced by UpdateText instead. Insertion uses
            // _lastSelectionStart because the box caret has already moved past the typed text.
            if (AssociatedObject.Text.Length >= _lastText.Length)
            {
                string insertedText = DiffText(_lastText, AssociatedObject.Text);

                if (!string.IsNullOrEmpty(insertedText))
                {
                    InsertText(insertedText, _lastSelectionStart);
                    return;
                }
            }

            UpdateText();
        }

        /// <summary>
        /// Collects every character of other that breaks the match with origin, holding origin's
        /// index still on a mismatch, and then appends other's unmatched tail. For origin "ab" and
        /// other "axb", this yields "x"; for "ab" and "abcd", it yields "cd".
        /// </summary>
        private string DiffText(string origin, string other)
        {
            string result = "";
            int j = 0;

            for (int i = 0; i < origin.Length && j < other.Length; j++, i++)
            {
                if (origin[i] != other[j])
                {
                    result += other[j];
                    i--;
                }
            }

            if (j < other.Length)
            {
                result += other.Substring(j);
            }

            return result;
        }

        private void InsertText(string value, int lastPosition)
        {
            // A selection replaced by typing is removed first.
            TreatSelectedText();

            var indexPosition = GetNextCharacterPosition(lastPosition);
            var operationResult = Regex?.Replace(value, string.Empty) ?? value;

            if (Provider == null)
            {
                // Without a provider, the whole box text already holds the typed characters, so it
                // becomes the buffer after filtering.
                _notFormatedText = Regex?.Replace(AssociatedObject.Text, string.Empty) ?? AssociatedObject.Text;
            }
            else
            {
                Provider.InsertAt(operationResult, indexPosition);
            }

            // The caret goes to the first edit position after the inserted run, skipping literals.
            // For example, 2 characters inserted at edit position 3 make the search start at 5.
            var position = GetNextCharacterPosition(indexPosition + operationResult.Length);
            RefreshText(position);
        }

        private void AssociatedObjectPreviewKeyDown(object sender, KeyRoutedEventArgs e)
        {
            // Marking these keys handled stops the TextBox from editing itself; PreviewKeyDown
            // makes the edit against the mask instead, so the box stays aligned with the provider.
            e.Handled = KeyHandled(e.Key);
            PreviewKeyDown(e.Key);
            _specKey = VirtualKey.None;
        }

        private bool KeyHandled(VirtualKey key)
        {
            return key == VirtualKey.Space                                           ||
                   (key == VirtualKey.Back && AssociatedObject.SelectionStart >= 0)  ||
                   key == VirtualKey.Delete;
        }

        private void PreviewKeyDown(VirtualKey key)
        {
            if (key == VirtualKey.Space)
            {
                SpaceHandled();
                return;
            }

            if (key == VirtualKey.Back && AssociatedObject.SelectionStart >= 0)
            {
                BackHandled();
                return;
            }

            if (key == VirtualKey.Delete)
            {
                DeleteHandled();
                return;
            }
        }

        private void DeleteHandled()
        {
            // A selection is deleted as a whole, and the single-character delete is skipped.
            if (TreatSelectedText())
            {
                RefreshText(AssociatedObject.SelectionStart);
                return;
            }

            int position = AssociatedObject.SelectionStart;

            if (Provider == null)
            {
                if (position >= _notFormatedText.Length)
                {
                    return;
                }

                _notFormatedText = _notFormatedText.Remove(position, 1);

                RefreshText(AssociatedObject.SelectionStart);
                return;
            }
            
            // Literal positions cannot be deleted, and a failed removal leaves the text untouched.
            if (!Provider.IsEditPosition(position))
            {
                return;
            }

            if (!Provider.RemoveAt(position))
            {
                return;
            }

            RefreshText(AssociatedObject.SelectionStart);
        }

        private void BackHandled()
        {
            if (TreatSelectedText())
            {
                RefreshText(AssociatedObject.SelectionStart);
                return;
            }
            
            // On Windows 10 the caret already sits on the character to remove, otherwise it is one
            // past it; at the start there is nothing before the caret to remove.
            int position = PlatformHelper.IsWP10() ? AssociatedObject.SelectionStart : AssociatedObject.SelectionStart - 1;

            if (position < 0)
            {
                return;
            }

            if (Provider == null)
            {
                if (string.IsNullOrEmpty(_notFormatedText))
                {
                    return;
                }

                // A caret past the end of the plain text removes its last character.
                if (position >= _notFormatedText.Length)
                {
                    position = _notFormatedText.Length - 1;
                }

                _notFormatedText = _notFormatedText.Remove(position, 1);

                RefreshText(position);
                return;
            }

            // On a literal nothing is removed, but the caret still moves back onto it, so repeated
            // Backspace steps over literals.
            if (Provider.IsEditPosition(position) && !Provider.RemoveAt(position))
            {
                return;
            }

            RefreshText(position);
        }

        private void SpaceHandled()
        {
            TreatSelectedText();

            var indexPosition = GetNextCharacterPosition(AssociatedObject.SelectionStart); 

            if (Provider == null)
            {
                // Without a mask, the insertion point is the caret clamped to the buffer's bounds.
                var position = Math.Max(0, Math.Min(indexPosition, _notFormatedText.Length));
                _notFormatedText = _notFormatedText.Insert(position, " ");

                RefreshText(AssociatedObject.SelectionStart + 1);
                return;
            }

            // If the provider rejects the space, text and caret are left as they were.
            if (!Provider.InsertAt(" ", indexPosition))
            {
                return;
            }

            // The caret advances one place, and SetSelectionStart then clamps it to the editable
            // range.
            RefreshText(AssociatedObject.SelectionStart + 1);
        }

        private void AssociatedObjectGotFocus(object sender, RoutedEventArgs e)
        {
            if (!ShowMaskOnFocusOnly)
            {
                return;
            }

            AssociatedObject.Foreground = _foreground;
        }

        private void AssociatedObjectLostFocus(object sender, RoutedEventArgs e)
        {
            if (!ShowMaskOnFocusOnly)
            {
                return;
            }

            // The text is hidden again only when a mask exists and no edit position is assigned;
            // with no mask it stays visible.
            if (Provider == null || Provider.AssignedEditPositionCount > 0)
            {
                return;
            }

            AssociatedObject.Foreground = new SolidColorBrush(Colors.Transparent);
        }

        private void HideKeyboard()
        {
            // Asks the input pane to hide, then switches the nearest UserControl ancestor off and
            // on.
            InputPane.GetForCurrentView().TryHide();
            var userControl = AssociatedObject.GetAncestor<UserControl>();

            if (userControl != null)
            {
                userControl.IsEnabled = false;
                userControl.IsEnabled = true;
            }
        }

        /// <summary>
        /// Reads the box into the provider or buffer, the reverse of RefreshText, which writes them
        /// out.
        /// </summary>
        protected virtual void UpdateText(bool toEnd = false)
        {
            if (AssociatedObject == null)
            {
                return;
            }

            string text;

            if (Provider == null)
            {
                _notFormatedText = AssociatedObject.Text;
                text = _notFormatedText;
            }
            else
            {
                // When the box already shows the display string, a rewrite's own TextChanged does
                // not reapply the same text.
                if (GetProviderText().Equals(AssociatedObject.Text))
                {
                    return;
                }

                Provider.TolerantSet(AssociatedObject.Text);
                text = GetProviderText();
            }

            InternalSetText(text);

            // Otherwise the caret takes the later of its current and remembered places, and is
            // then clamped.
            SetSelectionStart(toEnd ? GetFirstUnassignedEditPosition() : 
                                      Math.Max(AssociatedObject.SelectionStart, _lastSelectionStart));
        }

        private bool TreatSelectedText()
        {
            if (AssociatedObject.SelectionLength <= 0)
            {
                return false;
            }

            int startPosition = AssociatedObject.SelectionStart;
            // The end is inclusive: a start of 2 with a length of 3 removes positions 2 to 4.
            int endPosition = AssociatedObject.SelectionStart + AssociatedObject.SelectionLength - 1;

            if (Provider == null)
            {
                _notFormatedText = _notFormatedText.Remove(startPosition, AssociatedObject.SelectionLength);
                return true;
            }

            return Provider.RemoveAt(startPosition, endPosition);
        }

        protected virtual void RefreshText(int currentPosition)
        {
            InternalSetText(GetProviderText());
            SetSelectionStart(currentPosition);
        }

        protected void InternalSetText(string text)
        {
            if (AssociatedObject == null)
            {
                return;
            }

            // Whitespace-only text is shown as empty. _lastText records what was written, so the
            // next TextChanged diffs against it.
            AssociatedObject.Text = string.IsNullOrWhiteSpace(text) ? string.Empty : text;
            _lastText = AssociatedObject.Text;
        }

        private void SetSelectionStart(int currentPosition)
        {
            int nextUnassignedEditPosition = GetFirstUnassignedEditPosition(currentPosition);
            AssociatedObject.SelectionStart = nextUnassignedEditPosition;

            // The insertion point is recorded only while the box shows what the behavior last
            // wrote. Caret moves caused by typing, made before TextChanged has reformatted the
            // text, leave the pre-edit caret in place for InsertText.
            if (_lastText.Equals(AssociatedObject.Text))
            {
                _lastSelectionStart = nextUnassignedEditPosition;
            }
        }

        private int GetNextCharacterPosition(int start)
        {
            if (Provider == null)
            {
                return start;
            }

            int nextPosition = Provider.FindEditPositionFrom(start, true);

            // Past the last edit position, the end of the mask is used.
            if (nextPosition == MaskedTextProvider.InvalidIndex)
            {
                nextPosition = Provider.Length;
            }

            return nextPosition;
        }

        /// <summary>
        /// Clamps current to the range from the first edit position up to the first unassigned one.
        /// If those are 1 and 3, a caret of 0 becomes 1, 6 becomes 3, and 2 stays. With -1, it
        /// returns the first unassigned position; with no mask, the range is 0 to the text length.
        /// </summary>
        private int GetFirstUnassignedEditPosition(int current = -1)
        {
            int start = 0;
            int nextPosition = Provider?.FindUnassignedEditPositionFrom(start, true) ?? AssociatedObject.Text.Length;

            // When every edit position is filled, the caret falls to the end.
            if (nextPosition == MaskedTextProvider.InvalidIndex)
            {
                nextPosition = GetNextCharacterPosition(AssociatedObject.Text.Length);
            }

            if (current == -1)
            {
                return nextPosition;
            }

            int emptyPosition = Provider?.FindEditPositionFrom(start, true) ?? 0;

            if (current < emptyPosition)
            {
                return emptyPosition;
            }

            if (current > nextPosition)
            {
                return nextPosition;
            }

            return current;
        }

        private string GetProviderText()
        {
            if (Provider == null)
            {
                return _notFormatedText;
            }

            // FullMask shows prompts in empty places; EmptyWithoutMask shows the short form only
            // once something is entered; any other mode shows an empty box.
            switch (ShowMaskType)
            {
                case ShowMaskType.FullMask:
                    return Provider.ToDisplayString();
                case ShowMaskType.EmptyWithoutMask:
                    if (Provider.AssignedEditPositionCount > 0)
                    {
                        return Provider?.ToShortDisplayString();
                    }
                    break;
            }

            return string.Empty;
        }

        private Brush _foreground;

        protected Regex Regex;

        /// <summary>
        /// Box text as last written by the behavior; it is the baseline for DiffText.
        /// </summary>
        private string _lastText = "";
        /// <summary>
        /// Editable text used in place of the provider when no mask is set.
        /// </summary>
        private string _notFormatedText = "";

        /// <summary>
        /// Caret position from before the latest user edit, where TextChanged inserts typed text.
        /// </summary>
        private int _lastSelectionStart;

        private VirtualKey _specKey;
    }
}
