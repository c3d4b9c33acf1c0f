/*
 * Accepts any non-control character at an any-character mask position, limited to printable ASCII
 * when the parent asks for it, and stores a space on reset-on-space rather than clearing the
 * position.
 */
using System;

namespace Jaltario.Core.MaskedText
{
	internal class CharacterEditPosition : EditPosition
	{
		public CharacterEditPosition(MaskedTextProvider parent, EditType type, EditState state, char maskCharacter) : base(parent, type, state, maskCharacter) {}
		
		protected override void SetInputForSpace(char currentChar)
		{
			Input = currentChar;
		}

		protected override bool InternalMatch(char currentChar, bool onlyTest, out MaskedTextResultHint resultHint)
		{
			// Under AsciiOnly a space fails too, because IsAscii starts at '!'; both failures here
			// report LetterExpected.
			if (Parent.AsciiOnly && !IsAscii(currentChar))
			{
				resultHint = MaskedTextResultHint.LetterExpected;
				return false;
			}

			if (Char.IsControl(currentChar))
			{
				resultHint = MaskedTextResultHint.LetterExpected;
				return false;
			}

			resultHint = MaskedTextResultHint.Success;
			return true;
		}
	}
}
