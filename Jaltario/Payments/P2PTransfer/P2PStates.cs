namespace Jaltario.Payments.P2PTransfer
{
    /// <summary>
    /// Card field of a transfer to a friend: entered by hand or taken from a contact.
    /// </summary>
    public enum P2PCardState
    {
        Normal,
        User
    }

    /// <summary>
    /// Account field of a transfer to a friend.
    /// </summary>
    public enum P2PAccountState
    {
        Empty,
        Filled
    }
}
