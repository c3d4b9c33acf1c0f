/*
 * Accepts a character at an alphanumeric mask position when it is a letter or digit and, if the
 * parent is ASCII-only, printable ASCII; on reset-on-space it stores the space instead of
 * clearing.
 */
using System;

namespace Jaltario.Core.MaskedText
{
	internal class AlphanumericEditPosition : EditPosition
	{
		public AlphanumericEditPosition(MaskedTextProvider parent, EditType type, EditState state, char maskCharacter) : base(parent, type, state, maskCharacter) {}

		protected override void SetInputForSpace(char currentChar)
		{
			Input = currentChar;
		}

		protected override bool InternalMatch(char currentChar, bool onlyTest, out MaskedTextResultHint resultHint)
		{
			if (!Char.IsLetterOrDigit(currentChar))
			{
				resultHint = MaskedTextResultHint.AlphanumericCharacterExpected;
				return false;
			}

			if (Parent.AsciiOnly && !IsAscii(currentChar))
			{
				resultHint = MaskedTextResultHint.AsciiCharacterExpected;
				return false;
			}

			resultHint = MaskedTextResultHint.Success;
			return true;
		}
	}
}
