/*
 * Static facade that forwards debug, error and fatal messages to one ILog set through Configure;
 * until Configure supplies a logger, every call is silently dropped by the null-conditional calls.
 */
using System;
using Jaltario.Interfaces;

namespace Jaltario.Core.Services
{
    public static class Log
    {
        /// <summary>
        /// Shared by all callers in the process; a later Configure replaces it, and passing null
        /// turns logging off again.
        /// </summary>
        private static ILog _logger;

        public static void Configure(ILog logger)
        {
            _logger = logger;
        }

        public static void Debug(string message, params object[] ps)
        {
            _logger?.Debug(message, ps);
        }

        public static void Debug(string message, Exception ex = null)
        {
            _logger?.Debug(message, ex);
        }

        public static void Error(string message, params object[] ps)
        {
            _logger?.Error(message, ps);
        }

        public static void Error(string message, Exception ex = null)
        {
            _logger?.Error(message, ex);
        }

        public static void Fatal(string message, params object[] ps)
        {
            _logger?.Fatal(message, ps);
        }

        public static void Fatal(string message, Exception ex = null)
        {
            _logger?.Fatal(message, ex);
        }
    }
}
