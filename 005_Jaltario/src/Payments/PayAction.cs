namespace Jaltario.Payments
{
    /// <summary>
    /// The member names are lowercase and should be kept exactly as spelled.
    /// </summary>
    public enum PayAction
    {
        init,
        showField
    }
}
