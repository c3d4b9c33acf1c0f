using System;

namespace Jaltario.Core.Exceptions
{
    /// <summary>
    /// A device capability (contacts, camera, location) is not granted; the message names which.
    /// </summary>
    public class AccessDeniedException : Exception
    {
        public AccessDeniedException(string message) : base(message)
        {
        }
    }
}
