/*
 * Error entry of a status reply; all of its behavior comes from WaitableMessage.
 */
using System.Xml.Serialization;

namespace Jaltario.Common.Models
{
    public class Error : WaitableMessage
    {
    }
}
