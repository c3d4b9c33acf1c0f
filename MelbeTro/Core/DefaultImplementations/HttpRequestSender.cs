/*
 * Sends a request synchronously as a form-encoded POST through one HttpClient shared by all
 * instances. It returns the body text, or logs the failure and rethrows it. Enter and Exit wrap a
 * one-slot semaphore held by each instance. Post never takes it, so callers bracket a series of
 * posts with Enter and Exit.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using melbeTro.Core.Interfaces;

namespace melbeTro.Core.DefaultImplementations
{
    /// <summary>
    /// Posts the parameters form-encoded and returns the response body. Enter/Exit let one run of
    /// requests go at a time.
    /// </summary>
    public class HttpRequestSender : IHttpRequestSender
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly ILogger _logger;
        private readonly SemaphoreSlim _gate = new SemaphoreSlim(1, 1);

        public HttpRequestSender(ILogger logger)
        {
            _logger = logger;
        }

        public string Post(IHttpRequest request)
        {
            // The URI must be absolute, or the Uri constructor throws before anything is sent.
            // Null parameters send an empty form.
            var message = new HttpRequestMessage(HttpMethod.Post, Jaltario.Stands.StandHost.Apply(new Uri(request.Uri)))
            {
                Content = new FormUrlEncodedContent(request.Parameters ?? new Dictionary<string, string>())
            };

            foreach (var header in request.Headers)
            {
                // Content-Type is a content header, which HttpClient does not accept on the
                // request's own headers. It goes on the form content and replaces the content's
                // default type; a value that does not parse throws here, before the logging try.
                if (header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(header.Value);
                }
                else
                {
                    message.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            try
            {
                using (var response = Client.Send(message))
                {
                    // A non-success status throws, so it is logged and rethrown like a network
                    // failure.
                    response.EnsureSuccessStatusCode();
                    return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {
                _logger?.Error("Request to " + request.Uri + " failed", ex);
                throw;
            }
        }

        public void Enter()
        {
            _gate.Wait();
        }

        public void Exit()
        {
            // Releasing without a matching Enter throws, because the semaphore allows at most one
            // slot.
            _gate.Release();
        }
    }
}
