namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0 and is the value when no response method has been chosen.
    /// </summary>
    public enum MailResponseMethod
    {
        none,
        /// <summary>
        /// The names are kept exactly as written for matching by name.
        /// </summary>
        BY_PHONE,
        IN_WRITING,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Phone = BY_PHONE,
        eMail = IN_WRITING
    }
}
