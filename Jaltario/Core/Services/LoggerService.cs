/*
 * ILog implementation in which every Debug, Error and Fatal overload has an empty body, so
 * messages, format arguments and exceptions passed to it are discarded.
 */
using System;
using Jaltario.Interfaces;

namespace Jaltario.Core.Services
{
    public class LoggerService : ILog
    {
        public void Debug(string message, params object[] ps)
        {
        }

        public void Debug(string message, Exception ex = null)
        {
        }

        public void Error(string message, params object[] ps)
        {
        }

        public void Error(string message, Exception ex = null)
        {
        }

        public void Fatal(string message, params object[] ps)
        {
        }

        public void Fatal(string message, Exception ex = null)
        {
        }
    }
}
