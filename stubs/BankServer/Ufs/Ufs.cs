// Stands in for the bank's unified front system (UFS, https://{UFS host}/...): how its JSON routes
// are mapped, how the app's JSON bodies are read and how replies are written (Newtonsoft.Json, as
// the app's BaseUfsRequest reads them). The UFS session itself belongs to the UFS area.
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BankServer.Ufs
{
    /// <summary>One UFS request: the JSON body (an empty object when there is none) and the query.</summary>
    public sealed class UfsCall
    {
        public HttpContext Http { get; init; }
        public Bank Bank { get; init; }
        public JObject Body { get; init; }

        /// <summary>The query string's value, or null.</summary>
        public string Query(string name) => Http.Request.Query.TryGetValue(name, out var value) ? value.ToString() : null;

        /// <summary>The header's value (UCS_SESSION_ID...), or null.</summary>
        public string Header(string name) => Http.Request.Headers.TryGetValue(name, out var value) ? value.ToString() : null;
    }

    public static class Ufs
    {
        /// <summary>
        /// Maps a UFS route (full path) for GET and POST. The handler returns the reply object
        /// (written as JSON, e.g. the app's UfsContainer&lt;T&gt;) or an IResult (e.g. a 401).
        /// Handlers run under the bank's lock, as the ERIB ones do.
        /// </summary>
        public static void Map(WebApplication app, Bank bank, string path, Func<UfsCall, object> handler)
        {
            app.MapMethods(path, new[] { "GET", "POST" }, async (HttpContext http) =>
            {
                using var reader = new StreamReader(http.Request.Body, Encoding.UTF8);
                var text = await reader.ReadToEndAsync();
                var body = string.IsNullOrWhiteSpace(text) ? new JObject() : JToken.Parse(text) as JObject ?? new JObject();
                lock (bank)
                {
                    var reply = handler(new UfsCall { Http = http, Bank = bank, Body = body });
                    return reply as IResult ?? Results.Text(JsonConvert.SerializeObject(reply), "application/json", Encoding.UTF8);
                }
            });
        }
    }
}
