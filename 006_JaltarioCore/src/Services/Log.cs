using System;
using Jaltario.Interfaces;

namespace Jaltario.Core.Services
{
    /// <summary>
    /// Static logging entry point; the logger is set once through Configure.
    /// </summary>
    public static class Log
    {
        private static ILog _logger;

        public static void Configure(ILog logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// The methods are empty, so nothing reaches the configured logger.
        /// </summary>
        public static void Debug(string message, params object[] ps)
        {
        }

        public static void Debug(string message, Exception ex = null)
        {
        }

        public static void Error(string message, params object[] ps)
        {
        }

        public static void Error(string message, Exception ex = null)
        {
        }

        public static void Fatal(string message, params object[] ps)
        {
        }

        public static void Fatal(string message, Exception ex = null)
        {
        }
    }
}
