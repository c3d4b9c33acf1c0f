/*
 * JSON shape of an error in a reply, with its identifier, code, originating system, title and
 * text.
 */
using Newtonsoft.Json;

namespace Jaltario.RequestManagers.Ufs
{
	public class UfsError
	{
		[JsonProperty("uuid")]
		public string Uuid { get; set; }

		[JsonProperty("code")]
		public string Code { get; set; }

		[JsonProperty("system")]
		public string System { get; set; }

		[JsonProperty("title")]
		public string Title { get; set; }

		[JsonProperty("text")]
		public string Text { get; set; }
	}
}
