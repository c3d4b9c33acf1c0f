/*
 * Models one slot of an input mask: Create maps a mask character to a position type, Match runs
 * shared checks before a subclass's InternalMatch accepts or rejects a typed character, and Text
 * renders the slot. Accepted input is stored through Input, which applies the upper or lower case
 * state, and '\0' marks an empty slot. Positions read AsciiOnly, ResetOnSpace, SkipLiterals,
 * PromptChar and Culture from the parent provider.
 */
using System;

namespace Jaltario.Core.MaskedText
{
	/// <summary>
	/// Represents a generic edit position.
	/// </summary>
	internal class EditPosition
	{
		private EditState _state;
		private char _maskCharacter;

		protected MaskedTextProvider Parent
		{
			get;
			set;
		}

		public EditType Type
		{
			get;
			private set;
		}

		public char OriginalInput
		{
			get;
			set;
		}


		/// <summary>
		/// Writes apply the position's case state, e.g. under UpperCase storing 'b' yields 'B';
		/// setting OriginalInput directly skips this.
		/// </summary>
		public char Input
		{
			get { return OriginalInput; }
			protected set
			{
				switch (_state)
				{
					case EditState.UpperCase:
						OriginalInput = Char.ToUpper(value);
						break;
					case EditState.LowerCase:
						OriginalInput = Char.ToLower(value);
						break;
					default:
						OriginalInput = value;
						break;
				}
			}
		}

		public bool FilledIn
		{
			get
			{
				// '\0' means empty; Reset and the base SetInputForSpace put it back.
				return this.Input != '\0';
			}
		}

		public bool Required
		{
			get
			{
				switch (_maskCharacter)
				{
					case '&':
					case '0':
					case 'A':
					case 'L':
						return true;
                }

				return false;
			}
		}


		public bool Editable
		{
			get
			{
				switch (_maskCharacter)
				{
					case '#':
					case '&':
					case '*':
					case '0':
					case '9':
					case '?':
					case 'A':
					case 'C':
					case 'L':
					case 'a':
						return true;
				}

				return false;
			}
		}

		public bool Visible
		{
			get
			{
				// '<', '>' and '|' become Literal positions through Create but are not shown.
				switch (_maskCharacter)
				{
					case '<':
					case '>':
					case '|':
						return false;
				}

				return true;
			}
		}

		public string Text
		{
			get
			{
				// Separator positions are not Literal, so they fall through to the culture lookup,
				// e.g. '.' renders as "," when the culture's decimal separator is a comma.
				if (Type == EditType.Literal)
				{
					return _maskCharacter.ToString();
				}

				switch (_maskCharacter)
				{
					case ',':
						return Parent.Culture.NumberFormat.NumberGroupSeparator;
					case '$':
						return Parent.Culture.NumberFormat.CurrencySymbol;
					case '.':
						return Parent.Culture.NumberFormat.NumberDecimalSeparator;
					case ':':
						return Parent.Culture.DateTimeFormat.TimeSeparator;
					case '/':
						return Parent.Culture.DateTimeFormat.DateSeparator;
					default:
						var text = FilledIn ? Input : Parent.PromptChar;
						return text.ToString();
				}
			}
		}

		public static EditPosition Create(MaskedTextProvider parent, EditState state, char maskChar)
		{
			// '9' and '#' share one class and differ only in EditType; any unlisted character,
			// including '<', '>' and '|', becomes a Literal.
			switch (maskChar)
			{
				case '0':
					return new DigitRequiredEditPosition(parent, EditType.DigitRequired, state, maskChar);
				case '9':
					return new DigitOrSpaceOptionalEditPosition(parent, EditType.DigitOrSpaceOptional, state, maskChar);
				case '#':
					return new DigitOrSpaceOptionalEditPosition(parent, EditType.DigitOrSpaceOptional_Blank, state, maskChar);
				case '*':
					return new DigitOrStarOptionalEditPosition(parent, EditType.DigitOrStarOptional, state, maskChar);
				case 'L':
					return new LetterEditPosition(parent, EditType.LetterRequired, state, maskChar);
				case '?':
					return new LetterEditPosition(parent, EditType.LetterOptional, state, maskChar);
				case '&':
					return new CharacterEditPosition(parent, EditType.CharacterRequired, state, maskChar);
				case 'C':
					return new CharacterEditPosition(parent, EditType.CharacterOptional, state, maskChar);
				case 'A':
					return new AlphanumericEditPosition(parent, EditType.AlphanumericRequired, state, maskChar);
				case 'a':
					return new AlphanumericEditPosition(parent, EditType.AlphanumericOptional, state, maskChar);
				case '.':
					return new EditPosition(parent, EditType.DecimalPlaceholder, state, maskChar);
				case ',':
					return new EditPosition(parent, EditType.ThousandsPlaceholder, state, maskChar);
				case ':':
					return new EditPosition(parent, EditType.TimeSeparator, state, maskChar);
				case '/':
					return new EditPosition(parent, EditType.DateSeparator, state, maskChar);
				case '$':
					return new EditPosition(parent, EditType.CurrencySymbol, state, maskChar);
				default:
					return new EditPosition(parent, EditType.Literal, state, maskChar);
            }
		}

		private EditPosition()
		{
		}

		public EditPosition(MaskedTextProvider parent, EditType type, EditState state, char maskCharacter)
		{
			Type = type;
			Parent = parent;
			_state = state;
			_maskCharacter = maskCharacter;
		}

		public void Reset()
		{
			OriginalInput = '\0';
		}

		public bool Match(char c, out MaskedTextResultHint resultHint, bool onlyTest)
		{
			// The order matters: invalid characters fail first, then the space reset, then literal
			// skipping, then the editable test, so only editable positions reach InternalMatch.
			if (!MaskedTextProvider.IsValidInputChar(c))
			{
				resultHint = MaskedTextResultHint.InvalidInput;
				return false;
			}

			// With ResetOnSpace, a space on an empty slot is accepted as escaped without change;
			// on a filled '0' slot holding '5' it calls SetInputForSpace, which clears to '\0'
			// here but keeps the space in alphanumeric and character positions.
			if (Parent.ResetOnSpace && c == ' ' && Editable)
			{
				if (!FilledIn)
				{
					resultHint = MaskedTextResultHint.CharacterEscaped;
					return true;
				}
				// onlyTest never mutates, and an existing space is left as it is.
				if (!onlyTest && OriginalInput != ' ')
				{
					SetInputForSpace(' ');
				}

				resultHint = MaskedTextResultHint.Success;
				return true;
			}

			// Typing the literal's own character is accepted without storing anything; when
			// SkipLiterals is off it falls through to the NonEditPosition result.
			if ((Type == EditType.Literal && _maskCharacter == c) && Parent.SkipLiterals)
			{
				resultHint = MaskedTextResultHint.Success;
				return true;
			}

			if (!Editable)
			{
				resultHint = MaskedTextResultHint.NonEditPosition;
				return false;
			}

			var result = InternalMatch(c, onlyTest, out resultHint);

			if (result && !onlyTest)
			{
				Input = c;
			}

			return result;
		}

		protected virtual void SetInputForSpace(char currentChar)
		{
			Input = '\0';
		}

		/// <summary>
		/// Base positions made by Create are never Editable, so Match returns before reaching this
		/// fallback.
		/// </summary>
		protected virtual bool InternalMatch(char currentChar, bool onlyTest, out MaskedTextResultHint resultHint)
		{
			resultHint = MaskedTextResultHint.Unknown;
			return false;
		}

		internal EditPosition Clone()
		{
			// MemberwiseClone gives a shallow copy, so the clone shares the same Parent provider.
			var editPosition = (EditPosition)MemberwiseClone();
			editPosition.Parent = Parent;
			editPosition.Type = Type;
			editPosition._state = _state;
			editPosition._maskCharacter = _maskCharacter;
			editPosition.OriginalInput = OriginalInput;

			return editPosition;
		}

		protected static bool IsAscii(char c)
		{
			// Printable ASCII characters count: letters, digits and punctuation.
			return (c >= '!' && c <= '~');
		}
	}
}
