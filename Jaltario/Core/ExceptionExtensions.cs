using System;
using System.Collections.Generic;

namespace Jaltario.Core
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The exception and the chain of its inner exceptions, outermost first.
        /// </summary>
        public static IEnumerable<Exception> InnerExceptions(this Exception exception)
        {
            for (var inner = exception; inner != null; inner = inner.InnerException)
            {
                yield return inner;
            }
        }
    }
}
