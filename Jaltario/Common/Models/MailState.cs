namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0. Only NEW and CLIENT_DRAFT are distinguished here.
    /// </summary>
    public enum MailState
    {
        /// <summary>
        /// Names keep their uppercase spelling for matching by name.
        /// </summary>
        none,
        NEW,
        CLIENT_DRAFT,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Draft = CLIENT_DRAFT
    }
}
