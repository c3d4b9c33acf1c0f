/*
 * Builder-style analytics contract: GetEvent, both WithParam overloads and WithTimeSpent return
 * IAnalyticsEventManager so calls can chain before SendEvent(action).
 */
namespace Jaltario.Common
{
	public interface IAnalyticsEventManager
	{
		void SendEvent(string action);
		
		IAnalyticsEventManager GetEvent();

		IAnalyticsEventManager WithParam(string key, string value);
		
		IAnalyticsEventManager WithParam(string key, bool value);
		
		IAnalyticsEventManager WithTimeSpent();
	}
}
