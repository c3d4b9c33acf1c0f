using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Who holds an additional card and who owns the account, from the owner's point of view.
    /// </summary>
    public enum AdditionalCardType
    {
        /// <summary>
        /// Неизвестно
        /// </summary>
        none = 0,

        /// <summary>
        /// От себя себе
        /// </summary>
        Client2Client,

        /// <summary>
        /// От себя другому
        /// </summary>
        Client2Other,

        /// <summary>
        /// От другого себе
        /// </summary>
        Other2Client
    }
}
