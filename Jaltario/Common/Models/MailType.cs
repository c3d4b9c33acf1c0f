namespace Jaltario.Common.Models
{
    /// <summary>
    /// none is 0. The categories follow declaration order.
    /// </summary>
    public enum MailType
    {
        /// <summary>
        /// Append new categories at the end so the existing values keep their numbers.
        /// </summary>
        none,
        CONSULTATION,
        COMPLAINT,
        CLAIM,
        GRATITUDE,
        IMPROVE,
        OTHER,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Unknown = none,
        Advice = CONSULTATION,
        Complaint = COMPLAINT,
        Claim = CLAIM,
        Gratitude = GRATITUDE,
        Improvement = IMPROVE,
        Other = OTHER
    }
}
