/*
 * String key/value settings: the fabric returns an IStorageSettingsService for a
 * StorageSettingsType, and each service offers Get, Set and Clean.
 */
namespace Jaltario.Common
{
    public enum StorageSettingsType
    {
        None,
        AppSetting,
        UserSettings,
        Demo,
        Secure,
        /// <summary>
        /// The aliases equal the base values (AppConfiguration and LocalStorage are both
        /// AppSetting), so the fabric cannot tell them apart.
        /// </summary>
        AppConfiguration = AppSetting,
        LocalStorage = AppSetting,
        UserConfiguration = UserSettings,
        RoamingStorage = UserSettings,
        DemoContainer = Demo
    };
    
	public interface IStorageSettingsServiceFabric
	{
		IStorageSettingsService GetStorageSettingsService(StorageSettingsType type);
	}
	
	public interface IStorageSettingsService
	{
		string Get(string key);

		void Set(string key, string value);

		void Clean();
	}
}
