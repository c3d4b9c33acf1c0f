using System;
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
        [Fact]
        public void SessionTimerFiresAfterItsTimeout()
        {
            var timer = new SessionTimer();
            var fired = new ManualResetEventSlim();
            var elapsed = 0;
            var watch = Stopwatch.StartNew();

            timer.AddTimer(200, ms =>
            {
                elapsed = ms;
                fired.Set();
            });

            Assert.True(fired.Wait(5000));
            Assert.True(watch.ElapsedMilliseconds >= 190);
            Assert.True(elapsed >= 200);
        }

        [Fact]
        public void SessionTimerResetPostponesTheCallback()
        {
            var timer = new SessionTimer();
            var fired = new ManualResetEventSlim();
            SessionTimerCallback callback = ms => fired.Set();

            timer.AddTimer(600, callback);
            Thread.Sleep(400);
            timer.ResetTimer(callback);

            Assert.False(fired.Wait(400));
            Assert.True(fired.Wait(5000));
        }

        [Fact]
        public void SessionTimerFiresSoonerTimerFirstAndStopsRemovedOnes()
        {
            var timer = new SessionTimer();
            var calls = new List<string>();
            var shortFired = new ManualResetEventSlim();
            var watch = Stopwatch.StartNew();

            timer.AddTimer(10000, ms => calls.Add("long"));
            timer.AddTimer(100, ms => shortFired.Set());
            var periodic = timer.AddPeriodicTimer(50, ms => calls.Add("periodic"));
            timer.RemoveTimer(periodic);

            // The short timer must not wait for the long one already being waited on.
            Assert.True(shortFired.Wait(5000));
            Assert.True(watch.ElapsedMilliseconds < 5000);
            Thread.Sleep(200);
            Assert.Empty(calls);
            timer.Clear();
        }

        private class RecordingLog : ILog
        {
            public List<string> Lines { get; } = new List<string>();

            public void Debug(string message, params object[] ps) => Lines.Add("D " + string.Format(message, ps));

            public void Debug(string message, Exception ex = null) => Lines.Add("D " + message + " " + ex?.Message);

            public void Error(string message, params object[] ps) => Lines.Add("E " + string.Format(message, ps));

            public void Error(string message, Exception ex = null) => Lines.Add("E " + message + " " + ex?.Message);

            public void Fatal(string message, params object[] ps) => Lines.Add("F " + string.Format(message, ps));

            public void Fatal(string message, Exception ex = null) => Lines.Add("F " + message + " " + ex?.Message);
        }

        [Fact]
        public void LogReachesTheConfiguredLogger()
        {
            var log = new RecordingLog();
            Log.Configure(log);

            Log.Debug("step {0}", 1);
            Log.Error("failed", new InvalidOperationException("boom"));
            Log.Fatal("fatal {0}", "x");

            Assert.Equal(new[] { "D step 1", "E failed boom", "F fatal x" }, log.Lines);
        }
    }
}
