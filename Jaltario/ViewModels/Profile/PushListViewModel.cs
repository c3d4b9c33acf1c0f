/*
 * Two view-state enums: settings authorization modes and push list display modes.
 */
namespace Jaltario.ViewModels.Profile
{
	public enum SettingsVisualState
	{
		Auth,
		AuthPush,
		NoAuth
	}

	public enum PushListViewStatus
	{
		Normal,
		Search
	}
}
