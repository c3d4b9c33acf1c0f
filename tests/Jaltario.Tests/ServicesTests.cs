using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Jaltario.Core.Services;
using Jaltario.Interfaces;
using Xunit;

namespace Jaltario.Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// The timer's loop is an async void, as on the phone: without a context it runs on the
        /// thread pool, so it needs no free test worker and the test does not wait for it. Each
        /// test clears its timer, which ends the loop.
        /// </summary>
        private static SessionTimer NewTimer()
        {
            SynchronizationContext.SetSynchronizationContext(null);
            return new SessionTimer();
        }

        [Fact]
        public void SessionTimerFiresTheSoonerTimerFirstAfterItsTimeout_AndSkipsRemovedOnes()
        {
            var timer = NewTimer();
            var calls = new ConcurrentQueue<string>();
            var shortFired = new ManualResetEventSlim();
            var elapsed = 0;
            var watch = Stopwatch.StartNew();

            try
            {
                timer.AddTimer(10000, ms => calls.Enqueue("long"));
                timer.AddTimer(200, ms =>
                {
                    elapsed = ms;
                    shortFired.Set();
                });
                var periodic = timer.AddPeriodicTimer(50, ms => calls.Enqueue("periodic"));
                timer.RemoveTimer(periodic);

                // The short timer must not wait for the long one already being waited on.
                Assert.True(shortFired.Wait(5000));
                Assert.True(watch.ElapsedMilliseconds < 5000);
                Assert.True(watch.ElapsedMilliseconds >= 190);
                Assert.True(elapsed >= 200);
                Thread.Sleep(100);
                Assert.Empty(calls);
            }
            finally
            {
                timer.Clear();
            }
        }

        [Fact]
        public void SessionTimerResetCountsTheTimeoutAgainFromTheReset()
        {
            var timer = NewTimer();
            var fired = new ManualResetEventSlim();
            var sinceReset = new Stopwatch();
            SessionTimerCallback callback = ms =>
            {
                sinceReset.Stop();
                fired.Set();
            };

            try
            {
                timer.AddTimer(500, callback);
                Thread.Sleep(150);
                Assert.False(fired.IsSet);
                sinceReset.Start();
                timer.ResetTimer(callback);

                Assert.True(fired.Wait(5000));
                Assert.True(sinceReset.ElapsedMilliseconds >= 450, sinceReset.ElapsedMilliseconds + " ms");
            }
            finally
            {
                timer.Clear();
            }
        }

        /// <summary>
        /// Keeps the lines logged on the thread that created it, so logging of tests running
        /// beside this one does not mix in.
        /// </summary>
        private class RecordingLog : ILog
        {
            private readonly int _threadId = Environment.CurrentManagedThreadId;

            public List<string> Lines { get; } = new List<string>();

            private void Add(string line)
            {
                if (Environment.CurrentManagedThreadId == _threadId)
                {
                    Lines.Add(line);
                }
            }

            public void Debug(string message, params object[] ps) => Add("D " + string.Format(message, ps));

            public void Debug(string message, Exception ex = null) => Add("D " + message + " " + ex?.Message);

            public void Error(string message, params object[] ps) => Add("E " + string.Format(message, ps));

            public void Error(string message, Exception ex = null) => Add("E " + message + " " + ex?.Message);

            public void Fatal(string message, params object[] ps) => Add("F " + string.Format(message, ps));

            public void Fatal(string message, Exception ex = null) => Add("F " + message + " " + ex?.Message);
        }

        [Fact]
        public void LogReachesTheConfiguredLogger()
        {
            var log = new RecordingLog();
            Log.Configure(log);

            try
            {
                Log.Debug("step {0}", 1);
                Log.Error("failed", new InvalidOperationException("boom"));
                Log.Fatal("fatal {0}", "x");
            }
            finally
            {
                Log.Configure(null);
            }

            Assert.Equal(new[] { "D step 1", "E failed boom", "F fatal x" }, log.Lines);
        }
    }
}
