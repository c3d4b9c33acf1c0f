namespace melbeTro.Core.Interfaces
{
    /// <summary>
    /// The app's side of the push client.
    /// </summary>
    public interface IAlritiaStrategyEventHandler
    {
        /// <summary>
        /// Stores fetched messages; true when they are saved, so their receipt may be acknowledged.
        /// </summary>
        bool OnSave(MelbeTroMessage[] messages);

        void OnSecurityTokenChanged(string token);

        void OnUserHashRequired();
    }
}
