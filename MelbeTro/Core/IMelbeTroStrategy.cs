namespace melbeTro.Core
{
    /// <summary>
    /// What the app asks of the push client: register, fetch messages and acknowledge them.
    /// </summary>
    public interface IMelbeTroStrategy
    {
        void SetUserHash(string userHash);

        void SetRegistrationId(string registrationId);

        void GetMessages(string sessionKey);

        void NotifyMessagesRead(string[] readMessageIds);

        void ResetNewMessageCounter();

        void SetSubscriptionStatus(bool subscriptionStatus);
    }
}
