namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0. The lowercase names are kept as written.
    /// </summary>
    public enum NotificationsChannelType
    {
        none,
        /// <summary>
        /// Append new channels at the end so the existing values keep their numbers.
        /// </summary>
        sms,
        email,
        push,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        PUSH = push
    }
}
