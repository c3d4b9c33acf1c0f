namespace melbeTro.Core.Interfaces
{
    /// <summary>
    /// Persistent values of the push client.
    /// </summary>
    public interface ILocalStorage
    {
        string PushAddress { get; set; }

        string UserHash { get; set; }

        /// <summary>
        /// ';'-separated ids of received messages not yet acknowledged to the server.
        /// </summary>
        string PendingMessagesReceived { get; set; }

        string GetValue(string key);

        void SetValue(string key, string value);
    }
}
