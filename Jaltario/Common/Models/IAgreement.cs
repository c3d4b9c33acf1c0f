namespace Jaltario.Common.Models
{
    /// <summary>
    /// This is the agreement identifier used by the server side.
    /// </summary>
    public interface IAgreement
    {
        /// <summary>
        /// Internal ERIB-specific int.
        /// </summary>
        int Id { get; }
    }
}
