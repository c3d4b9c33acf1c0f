/*
 * Classifies a UFS response failure, with None (0) meaning no error.
 */
namespace Jaltario.RequestManagers.Ufs
{
    public enum UfsResponseError
    {
        None,
        Unauthorized,
        ServiceUnavailable,
        ServiceNotRespond,
        InvalidFormat,
        Unexpected
    }
}
