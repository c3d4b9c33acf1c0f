using System;
using System.Collections.Generic;

namespace Jaltario.Core
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// The chain of inner exceptions, outermost first, without the exception itself.
        /// </summary>
        public static IEnumerable<Exception> InnerExceptions(this Exception exception)
        {
            for (var inner = exception?.InnerException; inner != null; inner = inner.InnerException)
            {
                yield return inner;
            }
        }
    }
}
