using System;

namespace Jaltario.Core.Services
{
	/// <summary>
	/// Receives the milliseconds passed since the timer was armed.
	/// </summary>
	public delegate void SessionTimerCallback(int milliseconds);

	/// <summary>
	/// Calls back after a delay, once or periodically; a reset starts the delay over.
	/// </summary>
	public interface ISessionTimer
	{
		Guid AddTimer(int millisecondsDelay, SessionTimerCallback callback);

		Guid AddPeriodicTimer(int millisecondsDelay, SessionTimerCallback callback);

		void RemoveTimer(SessionTimerCallback callback);

		void RemoveTimer(Guid guid);

		void ResetTimer(SessionTimerCallback callback);

		void ResetTimer(Guid guid);

		void Resume();
	}
}
