/*
 * Contract for secure user settings whose only member receives the encryption key as a string.
 */
namespace Jaltario.Common.Configuration
{
    public interface ISecureUserSettings
    {
        void SetEncryptKey(string key);
    }
}
