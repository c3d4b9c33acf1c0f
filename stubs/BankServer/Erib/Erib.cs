// Stands in for the bank's ERIB node (https://{node}:4477/mobile9/...): how its routes are mapped,
// how the app's form fields are read and how its XML replies are written.
using System.Text;
using System.Web;
using Jaltario.Common.Models;
using Jaltario.Core;
using Jaltario.Core.Encodings;

namespace BankServer.Erib
{
    /// <summary>
    /// One request to the node: the form fields the app sent, the session and the bank.
    /// </summary>
    public sealed class Call
    {
        public HttpContext Http { get; init; }
        public Bank Bank { get; init; }
        /// <summary>The signed-in session (null on the routes that need none).</summary>
        public Session Session { get; init; }
        public Dictionary<string, string> Fields { get; init; }
        /// <summary>The multipart part "file", or null.</summary>
        public byte[] File { get; init; }

        /// <summary>The field's value, or null when the app did not send it.</summary>
        public string this[string name] => Fields.TryGetValue(name, out var value) ? value : null;

        /// <summary>The "operation" field (op= in servers.md).</summary>
        public string Operation => this["operation"];
    }

    public static class Erib
    {
        /// <summary>The node's path prefix; routes are given without it.</summary>
        public const string Prefix = "/mobile9";

        /// <summary>
        /// Maps a node route (path without /mobile9, e.g. "/private/products/list.do") for GET and
        /// POST. The handler returns a reply object (an EmptyResponse subclass, written as XML),
        /// a byte[] (written as is) or an IResult. Routes under /private need a session.
        /// </summary>
        public static void Map(WebApplication app, Bank bank, string path, Func<Call, object> handler)
        {
            MapAt(app, bank, Prefix + path, path.StartsWith("/private/"), handler);
        }

        /// <summary>Maps a route at its full path (CSA, configuration files, map).</summary>
        public static void MapAt(WebApplication app, Bank bank, string fullPath, bool needsSession, Func<Call, object> handler)
        {
            app.MapMethods(fullPath, new[] { "GET", "POST" }, async (HttpContext http) =>
            {
                var (fields, file) = await ReadForm(http.Request);
                lock (bank)
                {
                    var session = Session.Find(http, bank);
                    if (needsSession && session == null)
                    {
                        return Write(Failed<EmptyResponse>("Сеанс работы завершен. Войдите в приложение заново."));
                    }
                    var call = new Call { Http = http, Bank = bank, Session = session, Fields = fields, File = file };
                    return Write(handler(call));
                }
            });
        }

        /// <summary>
        /// The app's form: x-www-form-urlencoded with CP1251 percent-encoded values, or multipart
        /// (UTF-8 values and a part "file"); the query string's fields come along.
        /// </summary>
        public static async Task<(Dictionary<string, string>, byte[])> ReadForm(HttpRequest request)
        {
            var fields = request.Query.ToDictionary(q => q.Key, q => q.Value.ToString());
            byte[] file = null;
            if (request.HasFormContentType && request.ContentType.StartsWith("multipart/"))
            {
                var form = await request.ReadFormAsync();
                foreach (var field in form)
                {
                    fields[field.Key] = field.Value.ToString();
                }
                var part = form.Files.GetFile("file");
                if (part != null)
                {
                    using var memory = new MemoryStream();
                    await part.CopyToAsync(memory);
                    file = memory.ToArray();
                }
            }
            else if (request.Method == "POST")
            {
                using var reader = new StreamReader(request.Body, Encoding.ASCII);
                var body = await reader.ReadToEndAsync();
                foreach (var pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    var at = pair.IndexOf('=');
                    var key = at < 0 ? pair : pair.Substring(0, at);
                    fields[HttpUtility.UrlDecode(key, CP1251Encoding.CP1251)] =
                        at < 0 ? string.Empty : HttpUtility.UrlDecode(pair.Substring(at + 1), CP1251Encoding.CP1251);
                }
            }
            return (fields, file);
        }

        /// <summary>
        /// Writes a reply: an EmptyResponse (status 0 when it has none) as the app's own XML in
        /// CP1251 under a text media type, which is how the app reads the node's replies.
        /// </summary>
        public static IResult Write(object reply)
        {
            switch (reply)
            {
                case IResult result:
                    return result;
                case byte[] bytes:
                    return Results.Bytes(bytes, "application/octet-stream");
                case EmptyResponse response when response.Status == null:
                    response.Status = new Status { Code = 0 };
                    break;
            }
            var xml = reply.Obj2XmlStr().Replace("encoding=\"utf-16\"", "encoding=\"windows-1251\"");
            return Results.Bytes(CP1251Encoding.CP1251.GetBytes(CP1251Encoding.ReplaceUnavailableSymbols(xml)),
                "text/xml; charset=windows-1251");
        }

        /// <summary>A reply with status 0 and nothing else.</summary>
        public static EmptyResponse Ok()
        {
            return new EmptyResponse { Status = new Status { Code = 0 } };
        }

        /// <summary>
        /// A refusal: status code (1 by default) with one error whose text the app shows;
        /// elementId names the form field at fault.
        /// </summary>
        public static T Failed<T>(string text, int code = 1, string elementId = null) where T : EmptyResponse, new()
        {
            var response = new T();
            response.Status = new Status
            {
                Code = code,
                Errors = new[] { new Error { Text = text, ElementId = elementId } },
            };
            return response;
        }

        /// <summary>Money as the app's contract writes it.</summary>
        public static Money Money(decimal amount, string currency)
        {
            return new Money { Amount = (double)amount, Currency = new Currency { Code = currency } };
        }
    }
}
