/*
 * Wraps an optional async callback; Execute hands it the posted key-value data and returns the
 * string it produces.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.Requests.Erib.Demo
{
	public class DemoScript
	{
		readonly System.Func<Dictionary<string, string>, Task<string>> _callback;

		public DemoScript(System.Func<Dictionary<string, string>, System.Threading.Tasks.Task<string>> callback)
		{
			_callback = callback;
		}

		public async Task<string> Execute(Dictionary<string, string> postData)
		{
			// Without a callback, Execute returns null instead of throwing.
			if (_callback == null)
			{
				return null;
			}

			var result = await _callback(postData);
			return result;
		}
	}
}
