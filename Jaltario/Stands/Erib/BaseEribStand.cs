/*
 * Base for stands that send requests to an authenticated host. Subclasses build the authenticated
 * and recommended-services URLs from a host and supply the request object. SetAuthenticatedHost
 * must run before any request with a relative path, because PrepareUrl throws a cancellation when
 * no authenticated URL exists. Setting the host starts a shared inactivity timer taken from the
 * IoC container, each request resets it, and Cancel removes it before cancelling the underlying
 * request. The configuration and promo URLs are fixed and shared by every stand.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common.Extensions;
using Jaltario.Requests.Erib;
using Jaltario.Requests.Erib.Exceptions;

namespace Jaltario.Stands.Erib
{
    public abstract class BaseEribStand : IEribStand
    {
        private readonly IUnAuthTimerManager _unAuthTimerManager;

        /// <summary>
        /// Defaults to the base id set; stands with different ids override this.
        /// </summary>
        public virtual IPrimaryServicePaymentIds PrimaryServicePaymentIds { get; } = new BasePrimaryServicePaymentIds();

        protected string AuthenticatedUrl { get; set; }

        public string RecommendedServicesUrl { get; protected set; }

        public string EribConfigUrl => @"https://stat.online.example/PhizIC-res/mapicfg/windowsconfiguration_prom.xml";

        /// <summary>
        /// Mutable root that subclasses can build RecommendedServicesUrl from.
        /// </summary>
        protected string BaseRecommendedServicesUrl = @"https://stat.online.example/PhizIC-res/mapicfg/promo/";

        protected BaseEribStand()
        {
            // Resolved from the IoC container in the constructor, so the timer manager must be
            // registered before any stand is created.
            _unAuthTimerManager = IoC.Get<IUnAuthTimerManager>();
        }

        /// <summary>
        /// Returns host:port taken from the generated authenticated URL. For example, an https URL
        /// on host h with no explicit port gives "h:443". An empty or unparsable URL gives an empty
        /// string.
        /// </summary>
        public string SetAuthenticatedHost(string host)
        {
            // An empty host returns before the timer or the URLs are touched, so any previous
            // AuthenticatedUrl is kept.
            if (string.IsNullOrEmpty(host))
            {
                return string.Empty;
            }

            // The timer starts, and both URLs are regenerated, before the result is checked. A
            // host that yields no usable URL therefore still leaves the timer running.
            StartTimer();
            GenerateAuthenticatedUrl(host);
            GenerateRecommendedServicesUrl(host);

            if (string.IsNullOrEmpty(AuthenticatedUrl))
            {
                return string.Empty;
            }

            if (!Uri.TryCreate(AuthenticatedUrl, UriKind.Absolute, out var uri))
            {
                return string.Empty;
            }

            return $"{uri.Host}:{uri.Port}";
        }

        protected abstract void GenerateAuthenticatedUrl(string host);

        protected abstract void GenerateRecommendedServicesUrl(string host);

        /// <summary>
        /// Absolute http or https paths pass through untouched. Relative paths get a leading slash
        /// and are placed under the mobile9 segment of the authenticated URL; for example, "x"
        /// becomes AuthenticatedUrl + "/mobile9/x".
        /// </summary>
        protected virtual string PrepareUrl(string path)
        {
            if (path.StartsWith(@"http://") ||
                path.StartsWith("https://"))
            {
                return path;
            }

            if (!path.StartsWith("/"))
            {
                path = $"/{path}";
            }

            if (string.IsNullOrEmpty(AuthenticatedUrl))
            {
                // A relative path cannot be resolved without an authenticated host, so the request
                // is cancelled instead.
                throw new RequestCanceledException().OnUI();
            }

            return $"{AuthenticatedUrl}/mobile9{path}";
        }

        public virtual Task<T> SendRequest<T>(string path, Dictionary<string, string> postData,
                                              Dictionary<string, string> httpHeaders)
        {
            // The reset happens before PrepareUrl, so the timer is extended even when preparing
            // the URL throws.
            ResetTimer();

            var url = PrepareUrl(path);

            return Request.SendRequest<T>(url, postData, httpHeaders);
        }

        public virtual Task<T> SendRequest<T>(string path, Dictionary<string, string> postData, string filePropertyName,
                                              byte[] fileData)
        {
            ResetTimer();

            var url = PrepareUrl(path);

            return Request.SendRequest<T>(url, postData, filePropertyName, fileData);
        }

        public abstract string CsaUrl { get; }

        public abstract string DepositsConfigurationsUrl { get; }

        public abstract string MFMUrl { get; }

        public abstract string DaldaRexPushUrl { get; }

        public abstract string CashpointsUrl { get; }

        public abstract string PartnersUrl { get; }

        protected abstract IEribRequest Request { get; }

        IEribRequest IEribStand.Request => Request;

        /// <summary>
        /// Stops the inactivity timer first, then cancels the request object.
        /// </summary>
        public virtual void Cancel()
        {
            RemoveTimer();
            Request.Cancel();
        }

        /// <summary>
        /// Thin pass-throughs that let subclasses drive the shared timer manager.
        /// </summary>
        protected void StartTimer()
        {
            _unAuthTimerManager.StartTimer();
        }

        protected void ResetTimer()
        {
            _unAuthTimerManager.ResetTimer();
        }

        protected void RemoveTimer()
        {
            _unAuthTimerManager.RemoveTimer();
        }
    }
}
