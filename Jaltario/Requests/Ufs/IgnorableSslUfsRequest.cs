/*
 * Sends UFS requests through the Windows Runtime HTTP stack, with redirects followed and
 * compressed bodies decoded. It also accepts server certificates that are expired, untrusted or
 * issued for another host name. The request object from CreateHttpRequest is what SendRequestAsync
 * casts back to HttpRequestMessage. GetResponseStreamAsync reads the Content of whatever response
 * object it is given. One HttpClient, built in the constructor, is shared by every request made
 * through an instance.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Windows.Security.Cryptography.Certificates;
using Windows.Storage.Streams;
using Windows.Web.Http;
using Windows.Web.Http.Filters;
using ChainValidationResult = Windows.Security.Cryptography.Certificates.ChainValidationResult;
using HttpCacheReadBehavior = Windows.Web.Http.Filters.HttpCacheReadBehavior;
using HttpClient = Windows.Web.Http.HttpClient;
using HttpClientHandler = System.Net.Http.HttpClientHandler;
using HttpCompletionOption = Windows.Web.Http.HttpCompletionOption;
using HttpContent = System.Net.Http.HttpContent;
using HttpMethod = Windows.Web.Http.HttpMethod;
using HttpRequestMessage = Windows.Web.Http.HttpRequestMessage;
using HttpResponseMessage = Windows.Web.Http.HttpResponseMessage;
using HttpStringContent = Windows.Web.Http.HttpStringContent;
using IHttpContent = Windows.Web.Http.IHttpContent;
using UnicodeEncoding = Windows.Storage.Streams.UnicodeEncoding;

namespace Jaltario.Requests.Ufs
{
    public sealed class IgnorableSslUfsRequest : BaseUfsRequest
    {
        readonly HttpClient _httpClient;

        public IgnorableSslUfsRequest()
        {
            var handler = new HttpBaseProtocolFilter
            {
                AutomaticDecompression = true,
                AllowAutoRedirect = true
            };

            // Only these three chain validation results are tolerated; any other certificate error
            // still fails the connection.
            handler.IgnorableServerCertificateErrors.Add(ChainValidationResult.Expired);
            handler.IgnorableServerCertificateErrors.Add(ChainValidationResult.Untrusted);
            handler.IgnorableServerCertificateErrors.Add(ChainValidationResult.InvalidName);

            // MostRecent makes the filter check with the server instead of returning a cached
            // response that may be out of date.
            handler.CacheControl.ReadBehavior = HttpCacheReadBehavior.MostRecent;

            _httpClient = new HttpClient(handler);
        }

        protected override object CreateHttpRequest(string method, Uri uri)
        {
            return new HttpRequestMessage(new HttpMethod(method), uri);
        }

        protected override object CreateRequestContent(string content)
        {
            return new HttpStringContent(content, UnicodeEncoding.Utf8, "application/json");
        }

        protected override Task SendRequestAsync(dynamic request, CancellationToken cancellationToken)
        {
            // AsTask ties the token to the WinRT operation so cancelling it cancels the send; the
            // cast fails at run time unless the object is a Windows.Web.Http request from this
            // class.
            return _httpClient.SendRequestAsync((HttpRequestMessage)request).AsTask(cancellationToken);
        }

        protected override async Task<Stream> GetResponseStreamAsync(dynamic response)
        {
            // Content is bound at run time, so a null response gives null here and the method
            // returns null instead of throwing.
            IHttpContent content = response?.Content;

            if (content == null) return null;

            var stream = await content.ReadAsInputStreamAsync();

            // AsStreamForRead turns the WinRT input stream into a readable .NET Stream.
            return stream?.AsStreamForRead();
        }
    }
}
