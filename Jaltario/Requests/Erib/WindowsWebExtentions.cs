using System.Net.Http;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text;
using System.Threading.Tasks;
using Jaltario.Core.Encodings;
using Windows.Web.Http;
using Windows.Web.Http.Headers;
using HttpMethod = System.Net.Http.HttpMethod;

namespace Jaltario.Requests.Erib
{
	public static class WindowsWebExtentions
	{
		public static async Task SetContent(this Windows.Web.Http.HttpRequestMessage request, System.Net.Http.HttpContent content)
		{
			if (content != null)
			{
				// Read the content-type header
				var contentTypeHeader = content.Headers?.ContentType?.MediaType;
				var charSet = content.Headers?.ContentType?.CharSet?.ToLower();
				// The charset is lowercased first, so "Windows-1251" in any case maps to
				// CP1251Encoding.CP1251; any other name goes to Encoding.GetEncoding, which throws
				// for a name it does not know.
				var encoding = charSet == "windows-1251" ? CP1251Encoding.CP1251 : (string.IsNullOrEmpty(charSet) ? null : Encoding.GetEncoding(charSet));
				// Skip when the media type is missing
				if (!string.IsNullOrEmpty(contentTypeHeader))
				{
					// This is the same object as request, so the request.Content check below sees
					// the content assigned here.
					var newRequest = request;
					IHttpContent newContent;

					//If the content is text, convert it to a string
					if ((contentTypeHeader.Contains("text") || contentTypeHeader.Contains("x-www-form-urlencoded")) && encoding != null)
					{
						newContent = await HttpContentToStringContent(content, encoding);
					}
					//If the content is binary, convert to a binary content
					else
					{
						newContent = await HttpContentToByteContent(content);
					}

					newRequest.Content = newContent;

					//Copy over the original ContentType header
					if (request.Content != null)
					{
						// The original content type is copied whole, with its charset and boundary.
						request.Content.Headers["Content-Type"] = content.Headers.ContentType.ToString();
					}
				}
			}
		}

		private static async Task<IHttpContent> HttpContentToStringContent(System.Net.Http.HttpContent content, Encoding encoding)
		{
			string contentString = string.Empty;
			// The body is decoded with the declared charset and re-encoded in the same charset.
			using (var stream = await content.ReadAsStreamAsync())
			using (var reader = new System.IO.StreamReader(stream, encoding))
			{
				contentString = reader.ReadToEnd();
			}
			var content1 = new Windows.Web.Http.HttpBufferContent(encoding.GetBytes(contentString).AsBuffer());
			return content1;
		}

		private static async Task<IHttpContent> HttpContentToByteContent(System.Net.Http.HttpContent content)
		{
			return new HttpBufferContent((await content.ReadAsByteArrayAsync()).AsBuffer());
		}
	}
}
