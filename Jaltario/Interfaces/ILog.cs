/*
 * Logging contract with Debug, Error and Fatal levels, each taking either format arguments or an
 * optional exception.
 */
namespace Jaltario.Interfaces
{
	using System;


	public interface ILog
	{
		void Debug(string message, params object[] ps);

		void Debug(string message, Exception ex = null);

		void Error(string message, params object[] ps);

		void Error(string message, Exception ex = null);

		void Fatal(string message, params object[] ps);

		void Fatal(string message, Exception ex = null);
	}
}
