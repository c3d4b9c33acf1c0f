using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Jaltario.Common.Extensions;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Requests.Erib.Demo;
using Jaltario.Requests.Erib.Exceptions;
using Newtonsoft.Json;

namespace Jaltario.Requests.Ufs.Demo
{
    /// <summary>
    /// Offline UFS stand of the demo mode: answers the paths DemoUfsStand names from sample JSON
    /// files embedded in the assembly and refuses every other request.
    /// </summary>
    public class DemoUfsRequest : IUfsRequest
    {
        /// <summary>
        /// Pseudo form field that carries the HTTP method, so GET and POST on one path can be told
        /// apart by the mapper.
        /// </summary>
        private const string MethodField = "method";

        private readonly Assembly _apiAssembly;
        private readonly DemoUrlMapper _demoUrlMapper;

        public DemoUfsRequest()
        {
            _apiAssembly = typeof(DemoUfsRequest).GetTypeInfo().Assembly;
            _demoUrlMapper = CreateDemoUrlMapper();
        }

        /// <summary>
        /// Paths are matched by suffix; the query of a path (the workflow commands) and the GET
        /// parameters are matched as form fields.
        /// </summary>
        private DemoUrlMapper CreateDemoUrlMapper()
        {
            var demoUrlMapper = new DemoUrlMapper();

            demoUrlMapper.Add("/demo/session", "session.json");

            // A process starts with one information screen and ends on its first event.
            demoUrlMapper.Add("/demo/workflowGov/PensionTransfer", new Dictionary<string, string> { { "cmd", "START" } }, "workflow.start.json");
            demoUrlMapper.Add("/demo/workflowGov/PensionStatement", new Dictionary<string, string> { { "cmd", "START" } }, "workflow.start.json");
            demoUrlMapper.Add("/demo/workflowGov/PensionTransfer", "workflow.done.json");
            demoUrlMapper.Add("/demo/workflowGov/PensionStatement", "workflow.done.json");

            demoUrlMapper.Add("/demo/telecom/v2/GetClientBalance", "telecom.balance.json");

            demoUrlMapper.Add("/demo/mobilebank/list", "mobilebank.list.json");
            demoUrlMapper.Add("/demo/mobilebank/update", "mobilebank.update.json");

            demoUrlMapper.Add("/demo/messager/auth", "messenger.auth.json");
            demoUrlMapper.Add("/demo/messager/dictionary", "messenger.dictionary.json");
            demoUrlMapper.Add("/demo/messager/fields", "messenger.fields.json");
            demoUrlMapper.Add("/demo/messager/register", "messenger.register.json");
            demoUrlMapper.Add("/demo/messager/rating", new Dictionary<string, string> { { MethodField, "GET" } }, "messenger.rating.json");
            demoUrlMapper.Add("/demo/messager/rating", new Dictionary<string, string> { { MethodField, "POST" } }, "messenger.empty.json");
            demoUrlMapper.Add("/read", "messenger.read.json");
            demoUrlMapper.Add("/send", "messenger.empty.json");
            demoUrlMapper.Add("/subscribe", "messenger.empty.json");
            demoUrlMapper.Add("/close", "messenger.empty.json");
            demoUrlMapper.Add("/demo/messager/customer/personHistory", "messenger.empty.json");

            return demoUrlMapper;
        }

        public Task<UfsResponse<TOut>> Get<TOut>(string path, Dictionary<string, string> parameters = null, Dictionary<string, string> customHeaders = null)
            where TOut : class
        {
            return SendRequest<TOut>(path, "GET", parameters);
        }

        /// <summary>
        /// The posted content is not looked at.
        /// </summary>
        public Task<UfsResponse<TOut>> Post<TOut>(string path, object content = null, Dictionary<string, string> customHeaders = null)
            where TOut : class
        {
            return SendRequest<TOut>(path, "POST", null);
        }

        /// <summary>
        /// There is no pending network work to abort.
        /// </summary>
        public void Cancel()
        {
            // do nothing
        }

        private async Task<UfsResponse<TOut>> SendRequest<TOut>(string url, string method, Dictionary<string, string> parameters)
            where TOut : class
        {
            var fields = parameters == null ? new Dictionary<string, string>() : new Dictionary<string, string>(parameters);
            var path = url ?? string.Empty;
            var queryStart = path.IndexOf('?');
            if (queryStart >= 0)
            {
                foreach (var pair in path.Substring(queryStart + 1).Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = pair.Split(new[] { '=' }, 2);
                    fields[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1]) : string.Empty;
                }
                path = path.Substring(0, queryStart);
            }
            fields[MethodField] = method;

            string fileName;
            // Binary answers (captcha, photos) have no samples.
            if (string.IsNullOrEmpty(path) || typeof(TOut) == typeof(byte[]) || !_demoUrlMapper.TryGetPath(path, fields, out fileName))
            {
                throw new DemoAccessDeniedException().OnUI();
            }

            var json = await LoadJson(fileName);

            var result = typeof(TOut) == typeof(string) ? (TOut)(object)json : JsonConvert.DeserializeObject<TOut>(json);
            return new UfsResponse<TOut> { Result = result };
        }

        /// <summary>
        /// Reads one bundled sample (UTF-8, as the UFS servers answer), so "session.json" is read
        /// from "Jaltario.Requests.Ufs.Demo.DemoJson.session.json".
        /// </summary>
        private async Task<string> LoadJson(string fileName)
        {
            return await Task.Factory.StartNew(() =>
            {
                using (var demoStream = _apiAssembly.GetManifestResourceStream(string.Format("Jaltario.Requests.Ufs.Demo.DemoJson.{0}", fileName)))
                {
                    if (demoStream == null)
                    {
                        throw new DemoAccessDeniedException().OnUI();
                    }

                    using (var sr = new StreamReader(demoStream, Encoding.UTF8))
                    {
                        return sr.ReadToEnd();
                    }
                }
            });
        }
    }
}
