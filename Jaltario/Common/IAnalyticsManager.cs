/*
 * Adds error and exception reporting to the chainable event contract.
 */
namespace Jaltario.Common
{
	using System;

	public interface IAnalyticsManager : IAnalyticsEventManager
	{
		void SendError(string message, Exception exception);
		
		void SendException(Exception exception);
	}
}
