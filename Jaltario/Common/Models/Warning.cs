/*
 * Warning entry of a status reply; it adds nothing to WaitableMessage.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public class Warning : WaitableMessage
    {
    }
}
