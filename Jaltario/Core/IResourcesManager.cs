namespace Jaltario.Core
{
	/// <summary>
	/// Exposes named colors as strings, one property per color; the contract does not fix the
	/// string format.
	/// </summary>
	public interface IResourcesManager
	{
		string SbBlackColor3 { get; }
		
		string SbGreenColor { get; }
		
		string SbOrangeColor { get; }
		
		string SbRedColor { get; }
		
		string SbGrayColor0 { get; }

		string SbGrayColor2 { get; }

		string SbColorOr { get; }

		string SbColorFailed { get; }

		string SbColorNew { get; }
	}
}
