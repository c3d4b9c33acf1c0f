/*
 * Confirmation kinds with fixed values 0 to 3, none being the default.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public enum ConfType
    {
        none = 0,
        smsp = 1,
        cardp = 2,
        deny = 3
    }
}
