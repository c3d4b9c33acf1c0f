/*
 * JSON shape of a message in a reply, with its title, text and type.
 */
using System;
using Newtonsoft.Json;

namespace Jaltario.RequestManagers.Ufs
{
	public class UfsMessage
	{
		[JsonProperty("title")]
		public string Title { get; set; }

		[JsonProperty("text")]
		public string Text { get; set; }

		[JsonProperty("type")]
		public string Type { get; set; }
	}
}
