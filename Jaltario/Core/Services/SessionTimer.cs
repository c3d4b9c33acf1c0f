/*
 * Runs one-shot and periodic callbacks from a single async loop that waits for the smallest
 * remaining delay, subtracts the measured wait from every item, collects due callbacks under the
 * lock and invokes them after releasing it. The loop stops when the item list empties; adding or
 * resetting a timer starts it again, with _isLoopRunning keeping one loop alive. A new delay
 * shorter than the rest of the current wait cancels that wait so the loop recomputes at once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Interfaces;

namespace Jaltario.Core.Services
{
	public class SessionTimer : ISessionTimer, IDisposable
	{
		private readonly List<SessionTimerItem> _items = new List<SessionTimerItem>();
		private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
		/// <summary>
		/// Length of the wait in progress, zero between waits.
		/// </summary>
		private int _currentDelay;
		/// <summary>
		/// Measures time since the current wait began; new delays are offset by it because that
		/// time is subtracted from every item when the wait ends.
		/// </summary>
		private readonly Stopwatch _timer = new Stopwatch();
		private readonly object _syncObject = new object();
		private bool _isLoopRunning;

		private async void WorkingProcess()
		{
			while (true)
			{
				int elapsedMilliseconds;

				lock (_syncObject)
				{
					if (_items.Count == 0)
					{
						_currentDelay = 0;
						_timer.Reset();
						_isLoopRunning = false;
						break;
					}

					_currentDelay = _items.Min(s => s.WorkDelay);
				}
				
				_timer.Restart();

				try
				{
					await Task.Delay(_currentDelay, _cancellationTokenSource.Token);
				}
				catch (OperationCanceledException)
				{
					// A cancelled source cannot be reused, so the next wait gets a fresh one.
					_cancellationTokenSource = new CancellationTokenSource();
				}
				finally
				{
					_timer.Stop();
					elapsedMilliseconds = (int) _timer.ElapsedMilliseconds;
					_currentDelay = 0;
					_timer.Reset();
				}

				var callbacks = new List<Tuple<SessionTimerCallback, int>>();

				lock (_syncObject)
				{
					foreach (var sessionTimerItem in _items)
					{
						var currentTimerDelay = sessionTimerItem.MillisecondsDelay;

						sessionTimerItem.WorkDelay -= elapsedMilliseconds;

						if (sessionTimerItem.WorkDelay > 0) 
							continue;

						var callback = sessionTimerItem.Callback;

						if (callback != null)
						{
							// The callback gets the configured delay plus overshoot, e.g. delay
							// 500 with WorkDelay at -20 passes 520.
							callbacks.Add(new Tuple<SessionTimerCallback, int>(callback, currentTimerDelay - sessionTimerItem.WorkDelay));
						}

						if (sessionTimerItem.IsPeriodic)
						{
							sessionTimerItem.WorkDelay = sessionTimerItem.MillisecondsDelay;
						}
					}

					// Drops items still at zero or below: fired one-shot timers and periodic ones
					// configured with zero or less.
					_items.RemoveAll(s => s.WorkDelay <= 0);
				}

				try
				{
					// A throwing callback skips the rest of this batch.
					foreach (var callback in callbacks)
					{
						callback.Item1(callback.Item2);
					}
				}
				catch
				{
					// A throwing callback ends this loop, so a later timer starts a new one.
					lock (_syncObject)
					{
						_isLoopRunning = false;
					}
					throw;
				}
			}

		}

		private Guid AddSessionTimerItem(SessionTimerItem item)
		{
			// Example: 300 ms into a 1000 ms wait, AddTimer(500) stores 800; 700 ms remain, more
			// than 500, so the wait is cancelled and subtracting 300 leaves 500.
			item.WorkDelay += (int)_timer.ElapsedMilliseconds;

			var startLoop = false;

			lock (_syncObject)
			{
				_items.Add(item);

				if (!_isLoopRunning)
				{
					_isLoopRunning = true;
					startLoop = true;
				}
			}

			// When the loop has exited (the list was empty), a new loop is started.
			if (startLoop)
			{
				// The async void call runs until its first await, then returns.
				WorkingProcess();
				return item.Id;
			}

			if (_currentDelay - _timer.ElapsedMilliseconds > item.MillisecondsDelay)
			{
				_cancellationTokenSource.Cancel();
			}

			return item.Id;
		}

		public Guid AddPeriodicTimer(int millisecondsDelay, SessionTimerCallback callback)
		{
			return AddSessionTimerItem(new SessionTimerItem(callback, true, millisecondsDelay));
		}

		public Guid AddTimer(int millisecondsDelay, SessionTimerCallback callback)
		{
			return AddSessionTimerItem(new SessionTimerItem(callback, false, millisecondsDelay));
		}

		public void RemoveTimer(SessionTimerCallback callback)
		{
			lock (_syncObject)
			{
				// Removes every item with this delegate; the current wait is not shortened.
				_items.RemoveAll(s => s.Callback == callback);
			}
		}

		public void RemoveTimer(Guid guid)
		{
			lock (_syncObject)
			{
				_items.RemoveAll(s => s.Id == guid);
			}
		}

		public void ResetTimer(SessionTimerCallback callback)
		{
			lock (_syncObject)
			{
				// Only the first item with this delegate is restarted.
				var sessionTimerItem = _items.FirstOrDefault(s => s.Callback == callback);

				if (sessionTimerItem == null)
				{
					return;
				}

				sessionTimerItem.WorkDelay = sessionTimerItem.MillisecondsDelay;

				sessionTimerItem.WorkDelay += (int)_timer.ElapsedMilliseconds;

				if (!_isLoopRunning)
				{
					_isLoopRunning = true;
					WorkingProcess();
				}

				if (_currentDelay - _timer.ElapsedMilliseconds > sessionTimerItem.MillisecondsDelay)
				{
					_cancellationTokenSource.Cancel();
				}
			}
		}

		public void ResetTimer(Guid guid)
		{
			lock (_syncObject)
			{
				var sessionTimerItem = _items.FirstOrDefault(s => s.Id == guid);

				if (sessionTimerItem == null)
				{
					return;
				}

				sessionTimerItem.WorkDelay = sessionTimerItem.MillisecondsDelay;

				sessionTimerItem.WorkDelay += (int)_timer.ElapsedMilliseconds;

				if (!_isLoopRunning)
				{
					_isLoopRunning = true;
					WorkingProcess();
				}

				if (_currentDelay - _timer.ElapsedMilliseconds > sessionTimerItem.MillisecondsDelay)
				{
					_cancellationTokenSource.Cancel();
				}
			}
		}

		public void Resume()
		{
			// Cancelling wakes the loop early; elapsed time is still subtracted, so only due items
			// fire.
			if (_timer?.IsRunning ?? false)
			{
				_cancellationTokenSource?.Cancel();
			}
		}

		public void Clear()
		{
			lock (_syncObject)
			{
				_items.Clear();
			}

			if (_timer.IsRunning)
			{
				_cancellationTokenSource.Cancel();
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual void Dispose(bool disposing)
		{
			// Only the token source is released.
			_cancellationTokenSource.Dispose();
		}

		private class SessionTimerItem
		{
			public SessionTimerItem(SessionTimerCallback callback, bool isPeriodic, int millisecondsDelay)
			{
				Callback = callback;
				IsPeriodic = isPeriodic;
				MillisecondsDelay = millisecondsDelay;
				WorkDelay = MillisecondsDelay;
				Id = Guid.NewGuid();
			}

			public Guid Id { get; }

			public SessionTimerCallback Callback { get; }

			public bool IsPeriodic { get; }

			public int MillisecondsDelay { get; }

			/// <summary>
			/// Remaining milliseconds; may go negative by the overshoot of a wait.
			/// </summary>
			public int WorkDelay { get; set; }
		}
	}
}
