namespace MelbeTro.WindowsPhone.Core
{
    /// <summary>
    /// A push strategy that serves several push servers and can fetch from one of them by name.
    /// </summary>
    public interface IAlritiaMultiserverPushStrategy
    {
        void GetMessages(string sessionKey, string pushServer);
    }
}
