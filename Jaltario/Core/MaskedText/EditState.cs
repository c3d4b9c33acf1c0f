namespace Jaltario.Core.MaskedText
{
	/// <summary>
	/// Case rule a mask applies to the positions after a '>' (upper), '<' (lower) or '|' (none)
	/// marker.
	/// </summary>
	public enum EditState
	{
		None,
		UpperCase,
		LowerCase
	}
}
