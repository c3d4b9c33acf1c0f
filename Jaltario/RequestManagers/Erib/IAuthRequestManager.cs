/*
 * Sets the host for authenticated requests and returns a string.
 */
namespace Jaltario.RequestManagers.Erib
{
    public interface IAuthRequestManager
    {
        string SetAuthenticatedHost(string host);
    }
}
