/*
 * Check reasons with fixed values: none is 0 and jailbreak is 1.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public enum CheckReason
    {
        none = 0,
        jailbreak = 1
    }
}
