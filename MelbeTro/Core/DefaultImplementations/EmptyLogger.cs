using System;
using melbeTro.Core.Interfaces;

namespace melbeTro.Core.DefaultImplementations
{
    /// <summary>
    /// Default used when no logger is supplied; discards everything.
    /// </summary>
    public class EmptyLogger : ILogger
    {
        public void Debug(string message, string tag = null)
        {
        }

        public void Error(string message, string tag = null)
        {
        }

        public void Error(string message, Exception exception, string tag = null)
        {
        }
    }
}
