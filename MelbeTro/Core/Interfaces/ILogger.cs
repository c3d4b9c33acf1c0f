using System;

namespace melbeTro.Core.Interfaces
{
    /// <summary>
    /// The tag names a log channel (see LoggingTags).
    /// </summary>
    public interface ILogger
    {
        void Debug(string message, string tag = null);

        void Error(string message, string tag = null);

        void Error(string message, Exception exception, string tag = null);
    }
}
