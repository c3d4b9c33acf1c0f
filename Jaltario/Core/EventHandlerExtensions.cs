using System;

namespace Jaltario.Core
{
    public static class EventHandlerExtensions
    {
        /// <summary>
        /// Raises the event when it has handlers; an event without handlers is skipped.
        /// </summary>
        public static void SafeRaise<T>(this EventHandler<T> handler, object sender, T args)
        {
            handler?.Invoke(sender, args);
        }
    }
}
