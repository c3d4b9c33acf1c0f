/*
 * Validates input for required '0' mask positions: only characters for which Char.IsDigit is true
 * pass, which covers Unicode decimal digits and not only '0' through '9'.
 */
using System;

namespace Jaltario.Core.MaskedText
{
	internal class DigitRequiredEditPosition : EditPosition
	{
		public DigitRequiredEditPosition(MaskedTextProvider parent, EditType type, EditState state, char maskCharacter) : base(parent, type, state, maskCharacter) {}

		protected override bool InternalMatch(char currentChar, bool onlyTest, out MaskedTextResultHint resultHint)
		{
			if (!Char.IsDigit(currentChar))
			{
				resultHint = MaskedTextResultHint.DigitExpected;
				return false;
			}

			resultHint = MaskedTextResultHint.Success;
			return true;
		}
	}
}
