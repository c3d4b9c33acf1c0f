/*
 * Generic JSON envelope holding a success flag, a typed body, and optional message and error
 * objects.
 */
using Newtonsoft.Json;

namespace Jaltario.RequestManagers.Ufs
{
	public class UfsContainer<T>
	{
		[JsonProperty("success")]
		public bool Success { get; set; }

		[JsonProperty("body")]
		public T Body { get; set; }

		[JsonProperty("message")]
		public UfsMessage Message { get; set; }

		[JsonProperty("error")]
		public UfsError Error { get; set; }
	}
}
