namespace Jaltario.Core.MaskedText
{
	/// <summary>
	/// Kind of a mask position, one per mask character EditPosition.Create knows.
	/// </summary>
	public enum EditType
	{
		DigitRequired,
		DigitOrSpaceOptional,
		DigitOrSpaceOptional_Blank,
		DigitOrStarOptional,
		LetterRequired,
		LetterOptional,
		CharacterRequired,
		CharacterOptional,
		AlphanumericRequired,
		AlphanumericOptional,
		DecimalPlaceholder,
		ThousandsPlaceholder,
		TimeSeparator,
		DateSeparator,
		CurrencySymbol,
		Literal
	}
}
