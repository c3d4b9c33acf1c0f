namespace Jaltario.Common.Extensions
{
    using System;

    using Caliburn.Micro;

    using Jaltario.Core;

    /// <summary>
    /// Класс - расширение отвечающий за инвокации в Главный поток.
    /// </summary>
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Gets or sets Последнее исключение в программе.
        /// </summary>
        public static Exception LastException { get; set; }
        
        /// <summary>
        /// Отправляет исключение в Главный поток.
        /// </summary>
        /// <param name="exception">Exception.</param>
        public static Exception OnUI(this Exception exception)
        {
            // Recorded before the thread check, so LastException is set on either path.
            LastException = exception;
            // When already on the UI thread the exception is only returned, not thrown; the caller
            // decides what to do.
            if (PlatformDispatcher.Current.HasThreadAccess)
            {
                return exception;
            }

            // From a background thread the exception is rethrown on the UI thread, where it
            // surfaces as an unhandled UI exception, and it is also returned here.
            Execute.OnUIThread(() => { throw exception; });
            return exception;
        }
    }
}
