// Stands in for the ERIB node's session: postCSALogin.do opens it and sets a cookie, which the
// app's cookie jar sends with every later node request; logoff.do ends it.
namespace BankServer.Erib
{
    public sealed class Session
    {
        public const string CookieName = "JSESSIONID";

        public string Id { get; init; }
        public DateTime Started { get; init; } = DateTime.Now;
        /// <summary>The UFS and chat tokens getToken.do handed out in this session.</summary>
        public List<string> Tokens { get; } = new List<string>();
        /// <summary>Values an area keeps for the session's length (a document in progress...).</summary>
        public Dictionary<string, object> Items { get; } = new Dictionary<string, object>();

        /// <summary>Opens a session and sets its cookie on the reply.</summary>
        public static Session Open(HttpContext http, Bank bank)
        {
            var session = new Session { Id = Guid.NewGuid().ToString("N") };
            bank.Sessions[session.Id] = session;
            http.Response.Cookies.Append(CookieName, session.Id, new CookieOptions { Path = "/", HttpOnly = true });
            return session;
        }

        /// <summary>The session whose cookie the request carries, or null.</summary>
        public static Session Find(HttpContext http, Bank bank)
        {
            return http.Request.Cookies.TryGetValue(CookieName, out var id) && bank.Sessions.TryGetValue(id, out var session)
                ? session
                : null;
        }

        public void Close(HttpContext http, Bank bank)
        {
            bank.Sessions.Remove(Id);
            http.Response.Cookies.Delete(CookieName, new CookieOptions { Path = "/" });
        }
    }
}
