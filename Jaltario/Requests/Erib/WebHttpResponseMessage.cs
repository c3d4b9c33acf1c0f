/*
 * Wraps a Windows.Web.Http response behind IHttpResponseMessage, translating its status, headers
 * and body into the types callers use. It owns the inner response, and Dispose releases it.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Web.Http;


namespace Jaltario.Requests.Erib {
    public class WebHttpResponseMessage : IHttpResponseMessage {
        private readonly HttpResponseMessage _response;


        public WebHttpResponseMessage(HttpResponseMessage response) {
            if (response == null) throw new ArgumentNullException("response", "Inner WindowsWebHttpResponseMessage should not be null!");

            _response = response;
        }


        public void Dispose() {
            _response.Dispose();
        }


        public System.Net.HttpStatusCode StatusCode {
            // Status codes that System.Net.HttpStatusCode does not define map to Unused; for
            // example, 299 gives Unused, while 404 passes through as NotFound.
            get { return System.Enum.IsDefined(typeof(System.Net.HttpStatusCode), (int) _response.StatusCode) ? (System.Net.HttpStatusCode) _response.StatusCode : System.Net.HttpStatusCode.Unused; }
        }
        public bool HaveContent => _response.Content != null;
        public string LogString {
            get {
                var headers = _response.Headers?.Select(h => $"{h.Key}: {h.Value}");
                // If Headers is null, the log string is empty rather than showing only the URI.
                if (headers == null) return string.Empty;
                return $"{_response.RequestMessage?.RequestUri?.AbsoluteUri} RESPONSE\n{string.Join("\n", headers)}";
            }
        }
        public string MediaType => _response.Content?.Headers?.ContentType?.MediaType;


        public async Task<Stream> GetContentStreamAsync() {
            if (_response.Content == null) return null;
            // The whole body is buffered into memory before it is exposed as a stream; a null
            // buffer gives null.
            return (await _response.Content.ReadAsBufferAsync())?.AsStream();
        }
    }
}
