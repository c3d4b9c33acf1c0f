namespace Jaltario.Common
{
    /// <summary>
    /// An entry of the push list: a message, a local push or a date header.
    /// </summary>
    public interface IPushViewListItem
    {
    }

    /// <summary>
    /// How a push message is shown in the list.
    /// </summary>
    public enum PushItemViewModelVisualState
    {
        ShortPush,
        ShortPushRead,
        LongPush
    }

    /// <summary>
    /// Kind of a toast built on the device; it chooses the handler when the toast is opened.
    /// </summary>
    public enum LocalPushType
    {
        Default,
        Messenger,
        MfmPush
    }
}
