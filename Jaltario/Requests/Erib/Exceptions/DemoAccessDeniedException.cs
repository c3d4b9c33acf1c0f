using System;

namespace Jaltario.Requests.Erib.Exceptions
{
    /// <summary>
    /// Thrown by the demo stand for a request it has no sample answer for; the app shows the
    /// demo mode block message instead of an error.
    /// </summary>
    public class DemoAccessDeniedException : Exception
    {
        public DemoAccessDeniedException() : base(nameof(DemoAccessDeniedException))
        {
        }
    }
}
