/*
 * Validates input for '*' mask positions, accepting a decimal digit or an asterisk; anything else
 * fails with DigitExpected, and a passing character is stored by the base Match.
 */
using System;

namespace Jaltario.Core.MaskedText
{
	internal class DigitOrStarOptionalEditPosition : EditPosition
	{
		public DigitOrStarOptionalEditPosition(MaskedTextProvider parent, EditType type, EditState state, char maskCharacter) : base(parent, type, state, maskCharacter) {}

		protected override bool InternalMatch(char currentChar, bool onlyTest, out MaskedTextResultHint resultHint)
		{
			if (!Char.IsDigit(currentChar) && currentChar != '*')
			{
				resultHint = MaskedTextResultHint.DigitExpected;
				return false;
			}

			resultHint = MaskedTextResultHint.Success;
			return true;
		}
	}
}
