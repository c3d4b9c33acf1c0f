/*
 * JSON body holding the session id returned when a session is created.
 */
using Newtonsoft.Json;

namespace Jaltario.RequestManagers.Ufs
{
	public class SessionCreate
	{
		[JsonProperty("sessionId")]
		public string SessionId { get; set; }
	}
}
