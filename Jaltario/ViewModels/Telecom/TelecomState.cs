/*
 * Three telecom states: None, Client and NonClient; a default value of this enum is None.
 */
namespace Jaltario.ViewModels.Telecom
{
	public enum TelecomState
	{
		None,
		Client,
		NonClient
	}
}
