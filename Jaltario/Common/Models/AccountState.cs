using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    /// <summary>
    /// Only OPENED accounts go into the finance product list.
    /// </summary>
    public enum AccountState
    {
        none = 0,
        OPENED = 1,
        CLOSED = 2,
        ARRESTED = 3,
        LOST_PASSBOOK = 4,
        /// <summary>
        /// Values the callers name that the list above lacks.
        /// </summary>
        InSending,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Active = OPENED,
        Close = CLOSED
    }
}
