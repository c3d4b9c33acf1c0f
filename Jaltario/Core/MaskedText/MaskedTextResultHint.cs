namespace Jaltario.Core.MaskedText
{
	/// <summary>
	/// Why a character was or was not taken by a mask position.
	/// </summary>
	public enum MaskedTextResultHint
	{
		Unknown,
		Success,
		CharacterEscaped,
		InvalidInput,
		NonEditPosition,
		DigitExpected,
		LetterExpected,
		AlphanumericCharacterExpected,
		AsciiCharacterExpected
	}
}
