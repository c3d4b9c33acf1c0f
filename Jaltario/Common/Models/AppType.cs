/*
 * Client platform codes with fixed integer values, from 0 for none to 4.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public enum AppType
    {
        none = 0,
        iPhone = 1,
        iPad = 2,
        android = 3,
        winPhone = 4
    }
}
