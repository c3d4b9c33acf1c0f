namespace Jaltario.Interfaces
{
	/// <summary>
	/// Looks up a text resource by its string key.
	/// </summary>
	public interface IResourceManager
	{
		string GetString(string key);
	}
}
