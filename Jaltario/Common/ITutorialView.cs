namespace Jaltario.Common
{
	/// <summary>
	/// Marks a view that ITutorialService shows as a tutorial.
	/// </summary>
	public interface ITutorialView
	{
	}
}
