using System;

namespace Jaltario.Stands
{
    /// <summary>
    /// The one setting that points the real stands at another server: when the environment
    /// variable JALTARIO_STAND_HOST holds an absolute address (for example http://127.0.0.1:8080),
    /// every absolute request address keeps its path and query and takes that scheme, host and port.
    /// </summary>
    public static class StandHost
    {
        public const string VariableName = "JALTARIO_STAND_HOST";

        public static Uri Apply(Uri uri)
        {
            Uri host;
            var value = Environment.GetEnvironmentVariable(VariableName);
            if (uri == null || !uri.IsAbsoluteUri || string.IsNullOrEmpty(value) || !Uri.TryCreate(value, UriKind.Absolute, out host))
            {
                return uri;
            }

            // A WebSocket address keeps its ws/wss form: http becomes ws, https becomes wss.
            var scheme = uri.Scheme == "ws" || uri.Scheme == "wss" ? host.Scheme.Replace("http", "ws") : host.Scheme;
            return new UriBuilder(uri) { Scheme = scheme, Host = host.Host, Port = host.Port }.Uri;
        }
    }
}
