using System;

namespace Jaltario.Core.MaskedText
{
	internal class LetterEditPosition : EditPosition
	{
		public LetterEditPosition(MaskedTextProvider parent, EditType type, EditState state, char maskCharacter) : base(parent, type, state, maskCharacter) {}

		/// <summary>
		/// Any Unicode letter passes, and AsciiOnly narrows this to A–Z and a–z.
		/// </summary>
		protected override bool InternalMatch(char currentChar, bool onlyTest, out MaskedTextResultHint resultHint)
		{
			if (!Char.IsLetter(currentChar))
			{
				resultHint = MaskedTextResultHint.LetterExpected;
				return false;
			}

			if (Parent.AsciiOnly && !IsAscii(currentChar))
			{
				resultHint = MaskedTextResultHint.LetterExpected;
				return false;
			}

			resultHint = MaskedTextResultHint.Success;
			return true;
		}
	}
}
