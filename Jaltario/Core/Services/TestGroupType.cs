namespace Jaltario.Core.Services
{
	/// <summary>
	/// Test group a device model belongs to (see TestGroupResolver).
	/// </summary>
	public enum TestGroupType
	{
		None,
		AlphaA,
		AlphaB,
		BravoA,
		BravoB,
		CharlieA,
		CharlieB,
		DeltaA,
		DeltaB,
		EchoA,
		EchoB,
		FoxtrotA,
		FoxtrotB,
		Yankee
	}
}
