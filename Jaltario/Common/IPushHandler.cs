namespace Jaltario.Common
{
    /// <summary>
    /// Action run when the user opens a push notification.
    /// </summary>
    public interface IPushHandler
    {
        void Handle();
    }
}
