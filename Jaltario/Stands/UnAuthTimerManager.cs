/*
 * Guards a single inactivity timer on the session timer with a lock and a started flag. Starting
 * replaces any running timer, while reset and remove do nothing until the timer has been started.
 * When the timer elapses, the callback throws an UnAuthException that has been passed through
 * OnUI.
 */
using Jaltario.Common.Extensions;
using Jaltario.Core.Services;
using Jaltario.Requests.Erib.Exceptions;

namespace Jaltario.Stands
{
    public class UnAuthTimerManager : IUnAuthTimerManager
    {
        public UnAuthTimerManager(ISessionTimer timer)
        {
            _timer = timer;
        }

        public void StartTimer()
        {
            lock (_syncObj)
            {
                // Removing the old registration first keeps at most one registration of the
                // callback on the session timer.
                if (_isStarted)
                {
                    RemoveTimer();
                }

                _timer.AddTimer(TimerDelay, TimerElapsedCallback);
                _isStarted = true;
            }
        }

        public void ResetTimer()
        {
            lock (_syncObj)
            {
                // A reset before start is ignored, so requests alone never start the timer.
                if (!_isStarted)
                {
                    return;
                }

                _timer.ResetTimer(TimerElapsedCallback);
            }
        }

        public void RemoveTimer()
        {
            lock (_syncObj)
            {
                if(!_isStarted)
                {
                    return;
                }

                _timer.RemoveTimer(TimerElapsedCallback);
                _isStarted = false;
            }
        }

        private void TimerElapsedCallback(int milliseconds)
        {
            throw new UnAuthException("time out").OnUI();
        }

        private readonly ISessionTimer _timer;
        private bool _isStarted;
        /// <summary>
        /// Passed to the session timer's AddTimer as the delay. It is static, so all instances
        /// share it.
        /// </summary>
        private static readonly int TimerDelay = 600000;
        private readonly object _syncObj = new object();
    }
}
