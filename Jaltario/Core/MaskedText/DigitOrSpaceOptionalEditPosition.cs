/*
 * Validates input for the optional digit positions made from '9' and '#': a decimal digit or a
 * space passes, and a space that reaches this check is stored as input.
 */
using System;

namespace Jaltario.Core.MaskedText
{
	internal class DigitOrSpaceOptionalEditPosition : EditPosition
	{
		public DigitOrSpaceOptionalEditPosition(MaskedTextProvider parent, EditType type, EditState state, char maskCharacter) : base(parent, type, state, maskCharacter) {}

		protected override bool InternalMatch(char currentChar, bool onlyTest, out MaskedTextResultHint resultHint)
		{
			if (!Char.IsDigit(currentChar) && currentChar != ' ')
			{
				resultHint = MaskedTextResultHint.DigitExpected;
				return false;
			}

			resultHint = MaskedTextResultHint.Success;
			return true;
		}
	}
}
