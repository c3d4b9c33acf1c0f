/*
 * Extension helpers for logging. They flatten an exception's InnerException chain, render strings
 * and dictionaries as readable log text with placeholders for missing values, and write a whole
 * exception chain to an ILogger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using melbeTro.Core.Interfaces;

namespace melbeTro.Core.Helpers {
    public static class Helpers {
        /// <summary>
        /// Returns the chain outermost first; a null argument gives an empty array.
        /// </summary>
        public static Exception[] UnwrapException(this Exception ex) {
            var exceptions = new List<Exception>();
            while (ex != null) {
                exceptions.Add(ex);
                ex = ex.InnerException;
            }
            return exceptions.ToArray();
        }

        public static string ToLog(this string str)
        {
            // Whitespace-only text is logged as "null" too.
            if(string.IsNullOrWhiteSpace(str))
                return "null";

            return str;
        }

        public static string ToLog<TKey, TValue>(this Dictionary<TKey,TValue> dictionary)
        {
            if (dictionary == null)
                return "null";

            if (dictionary.Count == 0)
                return "empty";
            
            // Each pair is written as {key,value} and pairs are joined by ", "; for example {a,1},
            // {b,null}.
            return string.Join(", ", dictionary.Select(kvp => "{" + (kvp.Key?.ToString() ?? "null") + "," + (kvp.Value?.ToString() ?? "null") + "}"));
        }

        public static void OutputExceptionToLog(this Exception ex, string message, ILogger logger)
        {
            // With no logger nothing is written.
            if (logger == null) return;
            
            var baseEx = ex.GetBaseException();
            logger.Error(message + "\n" + baseEx.Message + "\n" + baseEx.StackTrace, baseEx);

            // The base exception was already logged above and usually ends this chain, so it tends
            // to appear twice.
            foreach (var exception in UnwrapException(ex))
                 logger.Error(message + "\n" + exception.Message + "\n" + exception.StackTrace, exception);
        }
	}
}
