namespace Jaltario.Messenger
{
    public interface IMessengerRequestManager
    {
        /// <summary>
        /// Builds the avatar address for the given operator.
        /// </summary>
        string GetAvatarUrl(string operatorId);
    }
}
