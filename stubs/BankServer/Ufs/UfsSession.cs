// Stands in for the UFS session service (/client-session/ufsapi/elvizo/v1/session/create): the
// token the ERIB node's getToken.do handed out is traded, once, for a session id, which the app
// then sends as UCS_SESSION_ID. A session ends 30 minutes after its last call or with the node's
// session; a call with an unknown or ended session gets 401, on which the app makes a new one.
using BankServer.Erib;
using Jaltario.RequestManagers.Ufs;

namespace BankServer.Ufs
{
    public sealed class UfsSession
    {
        public string Id;
        /// <summary>The node's session whose token opened this one.</summary>
        public Session Node;
        public DateTime LastCall = DateTime.Now;
    }

    public sealed class UfsState
    {
        public static readonly TimeSpan Lifetime = TimeSpan.FromMinutes(30);

        public Dictionary<string, UfsSession> Sessions { get; } = new Dictionary<string, UfsSession>();
    }

    public static class UfsSessions
    {
        public const string HeaderName = "UCS_SESSION_ID";

        public static void Map(WebApplication app, Bank bank)
        {
            Ufs.Map(app, bank, "/client-session/ufsapi/elvizo/v1/session/create", c =>
            {
                var token = c.Body["Token"]?.ToString();
                var node = bank.Sessions.Values.FirstOrDefault(s => token != null && s.Tokens.Remove(token));
                if (node == null)
                {
                    return new UfsContainer<SessionCreate>
                    {
                        Error = new UfsError { Code = "TOKEN_INVALID", Text = "Сеанс истек. Войдите в приложение заново." },
                    };
                }
                var session = new UfsSession { Id = Guid.NewGuid().ToString("N"), Node = node };
                bank.State<UfsState>().Sessions[session.Id] = session;
                return new UfsContainer<SessionCreate> { Success = true, Body = new SessionCreate { SessionId = session.Id } };
            });
        }

        /// <summary>
        /// The live session the call's UCS_SESSION_ID names (its time renewed), or null: the caller
        /// then answers Unauthorized().
        /// </summary>
        public static UfsSession Find(UfsCall c)
        {
            var sessions = c.Bank.State<UfsState>().Sessions;
            var id = c.Header(HeaderName);
            if (id == null || !sessions.TryGetValue(id, out var session))
            {
                return null;
            }
            if (DateTime.Now - session.LastCall > UfsState.Lifetime || !c.Bank.Sessions.ContainsValue(session.Node))
            {
                sessions.Remove(id);
                return null;
            }
            session.LastCall = DateTime.Now;
            return session;
        }

        public static IResult Unauthorized() => Results.StatusCode(401);

        /// <summary>Maps a UFS route that needs a session: without one the reply is 401.</summary>
        public static void MapAuth(WebApplication app, Bank bank, string path, Func<UfsCall, UfsSession, object> handler)
        {
            Ufs.Map(app, bank, path, c => Find(c) is UfsSession session ? handler(c, session) : Unauthorized());
        }
    }
}
