/*
 * Base for stands that send Get and Post requests through a request object supplied by a subclass.
 * Paths are resolved against the settable Host, and each Get or Post first resets the shared
 * inactivity timer taken from the IoC container. Subclasses also map each workflow type to its
 * gate URL; asking for an unmapped type throws NotImplementedForStandException. Unlike the ERIB
 * stand base, Cancel only cancels the request and does not touch the timer.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Requests.Ufs;

namespace Jaltario.Stands.Ufs
{
    public abstract partial class BaseUfsStand : IUfsStand
    {
        private readonly IUnAuthTimerManager _unAuthTimerManager;

        public string Host { get; set; }
        
        protected BaseUfsStand()
        {
            _unAuthTimerManager = IoC.Get<IUnAuthTimerManager>();
        }
        
        /// <summary>
        /// Looks the type up in the subclass dictionary on every call. A missing type throws rather
        /// than returning null.
        /// </summary>
        public string GetWorkflowtGateUrl(Jaltario.Workflow.FlowType type)
        {
            if (WorkflowtGateUrls.TryGetValue(type, out var url))
            {
                return url;
            }

            throw new NotImplementedForStandException($"GateUrl for flowtype: {type}");
        }
        
        public abstract string SessionUrl { get; }
        public abstract string MessagerUrl { get; }
        public abstract string GosPensionTransfer { get; }
        public abstract string GosPensionStatement { get; }
        public abstract string TelecomUrl { get; }

        public abstract string MobileBankUrl { get; }
        
        protected abstract IUfsRequest Request { get; }

        IUfsRequest IUfsStand.Request => Request;

        protected abstract Dictionary<Jaltario.Workflow.FlowType, string> WorkflowtGateUrls { get; }

        public virtual Task<UfsResponse<TOut>> Get<TOut>(string path, Dictionary<string, string> parameters = null, Dictionary<string, string> customHeaders = null)
            where TOut : class
        {
            ResetTimer();

            var url = PrepareUrl(path);

            return Request.Get<TOut>(url, parameters, customHeaders);
        }

        public virtual Task<UfsResponse<TOut>> Post<TOut>(string path, object content = null, Dictionary<string, string> customHeaders = null)
            where TOut : class
        {
            ResetTimer();

            var url = PrepareUrl(path);

            return Request.Post<TOut>(url, content, customHeaders);
        }

        public void Cancel()
        {
            Request.Cancel();
        }

        /// <summary>
        /// With no Host, the path is returned as given, even when it is relative. Otherwise
        /// absolute URLs pass through, and relative ones gain a leading slash; for example, Host
        /// "H" with "a/b" gives "H/a/b".
        /// </summary>
        protected virtual string PrepareUrl(string path)
        {
            if (string.IsNullOrEmpty(Host))
            {
                return path;
            }

            if (path.StartsWith(@"http://") || path.StartsWith("https://"))
            {
                return path;
            }

            if (!path.StartsWith("/"))
            {
                path = $"/{path}";
            }

            return $"{Host}{path}";
        }
        
        /// <summary>
        /// Virtual so subclasses can change or suppress the reset that runs before every Get and
        /// Post.
        /// </summary>
        protected virtual void ResetTimer()
        {
            _unAuthTimerManager.ResetTimer();
        }
    }
}
