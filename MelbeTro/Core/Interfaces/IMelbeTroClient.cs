/*
 * Enter and Exit bracket a run of calls, and each Enter needs a matching Exit. GetMessages and
 * UpdateSecurityToken return the same response type. NotifyMessagesReceived takes its ids as one
 * string, while NotifyMessagesRead takes them as an array.
 */
namespace melbeTro.Core.Interfaces
{
    /// <summary>
    /// Calls of the push server; every call but Enter/Exit sends one request.
    /// </summary>
    public interface IMelbeTroClient
    {
        string PushServerUriHash { get; }

        MelbeTroClient.GetMessagesServerResponse GetMessages(string securityToken, string syncToken, string sessionKey);

        MelbeTroClient.GetMessagesServerResponse UpdateSecurityToken(string securityToken);

        void NotifyMessagesReceived(string securityToken, string csvMessageIds);

        void NotifyMessagesRead(string securityToken, string[] messageIds);

        void SetSubscriptionStatus(string securityToken, bool enabled);

        void ResetNewMessageCounter(string securityToken);

        void Enter();

        void Exit();
    }
}
