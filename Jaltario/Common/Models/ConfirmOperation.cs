/*
 * Confirmation modes with fixed values 0 to 2; none is the default value.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public enum ConfirmOperation
    {
        none = 0,
        confirmSMS = 1,
        confirmCard = 2
    }
}
