// Stands in for the bank's chat with its operators (REST under https://chat.example:444/rest):
// the form the customer is registered with (fields, themes, captcha), the chat sessions, the
// messages the customer sends, kept in the session's history and read back (read waits for new
// events, as the app's read loop expects), the rating and the closing of a chat.
using System.Text;
using BankServer.Ufs;
using Jaltario.Messenger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BankServer.Chat
{
    public sealed class ChatSession
    {
        public string Id;
        public string UfsSession;
        public List<ChatEvent> Events { get; } = new List<ChatEvent>();
        /// <summary>How many events the read loop has been given.</summary>
        public int Delivered;
        public bool Closed;
        public JToken Rating;
        /// <summary>Completed when an event arrives, for the read waiting on it.</summary>
        public TaskCompletionSource Changed = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);

        public void Add(ChatEvent chatEvent)
        {
            chatEvent.Number = Events.Count + 1;
            chatEvent.TimeOrigin = DateTimeOffset.Now.ToUnixTimeMilliseconds();
            Events.Add(chatEvent);
            Signal();
        }

        public void Signal()
        {
            var changed = Changed;
            Changed = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            changed.TrySetResult();
        }
    }

    public sealed class ChatState
    {
        public Dictionary<string, ChatSession> Sessions { get; } = new Dictionary<string, ChatSession>();
        /// <summary>The captcha codes by captcha id.</summary>
        public Dictionary<string, string> Captchas { get; } = new Dictionary<string, string>();
    }

    public static class Chat
    {
        public const string Root = "/rest";
        /// <summary>How long a read waits for a new event before it answers with none.</summary>
        public static readonly TimeSpan ReadWait = TimeSpan.FromSeconds(20);
        public const string QualityRate = "MESSAGE.CLIENT.QUALITY.RATE";

        public static void Map(WebApplication app, Bank bank)
        {
            var state = bank.State<ChatState>();
            JToken Data(string name) => bank.Data["chat"]?[name];

            Ufs.Ufs.Map(app, bank, Root + "/auth", c =>
                Find(state, c.Body["sessionId"]?.ToString()) is ChatSession s && !s.Closed ? new AuthResponse() : Failed<AuthResponse>("ERR.CHAT.NOT.FOUND"));

            Ufs.Ufs.Map(app, bank, Root + "/dictionary", c =>
                c.Body["langCode"]?.ToString() != "ru" ? Failed<StandartMessagesDictionaryResponse>("ERR.LANGUAGE.INVALID")
                    : new StandartMessagesDictionaryResponse { StandartMessages = Data("dictionary")?.ToObject<Dictionary<string, string>>() ?? new Dictionary<string, string>() });

            Ufs.Ufs.Map(app, bank, Root + "/fields", c =>
            {
                var refusal = FormRefusal(c.Body);
                if (refusal != null)
                {
                    return Failed<InitializeFieldsResponse>(refusal);
                }
                var captchaId = Guid.NewGuid().ToString("N");
                state.Captchas[captchaId] = Random.Shared.Next(10000, 100000).ToString();
                return new InitializeFieldsResponse
                {
                    Themes = Data("themes")?.ToObject<List<MessengerTheme>>(),
                    Fields = Data("fields")?.ToObject<List<MessengerField>>(),
                    CaptchaId = captchaId,
                };
            });

            app.MapGet(Root + "/captcha/{id}", (string id) =>
            {
                lock (bank)
                {
                    return state.Captchas.TryGetValue(id, out var code) ? Results.Bytes(Captcha(code), "image/bmp") : Results.NotFound();
                }
            });

            Ufs.Ufs.Map(app, bank, Root + "/register", c =>
            {
                var refusal = FormRefusal(c.Body);
                if (refusal != null)
                {
                    return Failed<RegisterResponse>(refusal);
                }
                var given = c.Body["fields"]?.ToObject<List<MessengerFieldBase>>() ?? new List<MessengerFieldBase>();
                var required = (Data("fields")?.ToObject<List<MessengerField>>() ?? new List<MessengerField>()).Where(f => f.Required);
                var missing = required.FirstOrDefault(f => string.IsNullOrEmpty(given.FirstOrDefault(g => g.Type == f.Type)?.Value));
                if (missing != null)
                {
                    return Failed<RegisterResponse>(missing.Type == MessageFiledType.Captcha ? "ERR.REGISTER.CAPTCHA.MISS" : "ERR.INTERNAL.ERROR");
                }
                var captcha = given.FirstOrDefault(g => g.Type == MessageFiledType.Captcha)?.Value;
                if (captcha != null && (!state.Captchas.Remove(c.Body["captchaId"]?.ToString() ?? string.Empty, out var code) || code != captcha))
                {
                    return Failed<RegisterResponse>("ERR.REGISTER.CAPTCHA.INVALID");
                }
                var session = new ChatSession { Id = Guid.NewGuid().ToString("N"), UfsSession = c.Body["ufsSession"]?.ToString() };
                state.Sessions[session.Id] = session;
                return new RegisterResponse { SessionId = session.Id };
            });

            Ufs.Ufs.Map(app, bank, Root + "/sessions/{id}/send", c =>
            {
                var session = Find(state, (string)c.Http.GetRouteValue("id"));
                if (session == null || session.Closed)
                {
                    return Failed<MessengerEmptyResponse>(session == null ? "ERR.CHAT.NOT.FOUND" : "ERR.CHAT.CLOSED");
                }
                var content = c.Body["content"]?.ToString();
                if (string.IsNullOrEmpty(content))
                {
                    return Failed<MessengerEmptyResponse>("ERR.INTERNAL.ERROR");
                }
                session.Add(new ChatEvent { Type = MessengerMessageType.MSG_TO_CHAT, Owner = "client", Message = content });
                return new MessengerEmptyResponse();
            });

            // The history is given again to the next read of the sessions opened with this UFS session.
            Ufs.Ufs.Map(app, bank, Root + "/customer/personHistory", c =>
            {
                foreach (var session in state.Sessions.Values.Where(s => s.UfsSession != null && s.UfsSession == c.Body["ufsSessionId"]?.ToString()))
                {
                    session.Delivered = 0;
                    session.Signal();
                }
                return new MessengerEmptyResponse();
            });

            app.MapPost(Root + "/sessions/{id}/read", async (string id, HttpContext http) =>
            {
                var waited = false;
                while (true)
                {
                    Task changed;
                    lock (bank)
                    {
                        var session = Find(state, id);
                        if (session == null)
                        {
                            return Json(Failed<ReadResponse>("ERR.CHAT.NOT.FOUND"));
                        }
                        if (session.Delivered < session.Events.Count || waited)
                        {
                            var events = session.Events.Skip(session.Delivered).ToList();
                            session.Delivered = session.Events.Count;
                            return Json(new ReadResponse { Events = events });
                        }
                        changed = session.Changed.Task;
                    }
                    // The server's stopping ends the wait too.
                    using var stop = CancellationTokenSource.CreateLinkedTokenSource(http.RequestAborted, app.Lifetime.ApplicationStopping);
                    await Task.WhenAny(changed, Task.Delay(ReadWait, stop.Token));
                    waited = true;
                }
            });

            Ufs.Ufs.Map(app, bank, Root + "/rating", c =>
            {
                if (c.Http.Request.Method == "GET")
                {
                    return Data("rating")?.ToObject<MessengerRatingResponse>() ?? new MessengerRatingResponse();
                }
                var session = Find(state, c.Body["sessionId"]?.ToString());
                if (session == null)
                {
                    return Failed<MessengerEmptyResponse>("ERR.CHAT.NOT.FOUND");
                }
                session.Rating = c.Body["rejected"]?.ToObject<bool>() == true ? JValue.CreateNull() : c.Body["rating"];
                return new MessengerEmptyResponse();
            });

            // A closed chat asks the customer for its rating, as its last event.
            Ufs.Ufs.Map(app, bank, Root + "/sessions/{id}/close", c =>
            {
                var session = Find(state, (string)c.Http.GetRouteValue("id"));
                if (session == null)
                {
                    return Failed<MessengerEmptyResponse>("ERR.CHAT.NOT.FOUND");
                }
                if (!session.Closed)
                {
                    session.Closed = true;
                    session.Add(new ChatEvent { Type = MessengerMessageType.CHAT_CLOSE, Owner = "system", Message = QualityRate, Info = QualityRate });
                }
                return new MessengerEmptyResponse();
            });
        }

        private static ChatSession Find(ChatState state, string id) =>
            id != null && state.Sessions.TryGetValue(id, out var session) ? session : null;

        /// <summary>The error code of a form with a channel, device or client type the chat does not serve; null when it does.</summary>
        private static string FormRefusal(JObject body) =>
            body["channelName"]?.ToString() != "MOBILE_APP" ? "ERR.CHANNEL.INVALID"
            : body["deviceType"]?.ToString() != "MOBILE" ? "ERR.DEVICE.INVALID"
            : body["clientType"]?.ToString() != "RETAIL" ? "ERR.CLIENT.TYPE.INVALID"
            : null;

        private static T Failed<T>(string code) where T : MessengerEmptyResponse, new() =>
            new T { ErrorCode = 1, ErrorMessage = code };

        private static IResult Json(object reply) => Results.Text(JsonConvert.SerializeObject(reply), "application/json", Encoding.UTF8);

        /// <summary>The code's digits drawn 3x5, eight pixels a dot, as a 24-bit BMP.</summary>
        private static byte[] Captcha(string code)
        {
            string[] font = { "111101101101111", "010110010010111", "111001111100111", "111001111001111", "101101111001001",
                              "111100111001111", "111100111101111", "111001001001001", "111101111101111", "111101111001111" };
            const int scale = 8;
            int width = (code.Length * 4 + 1) * scale, height = 7 * scale, stride = (width * 3 + 3) / 4 * 4;
            var pixels = new byte[stride * height];
            for (var y = 0; y < height; y++)
            for (var x = 0; x < width; x++)
            {
                int cx = x / scale, cy = 5 - y / scale, digit = (cx - 1) / 4, column = (cx - 1) % 4;
                var on = cx >= 1 && digit < code.Length && column < 3 && cy >= 0 && cy < 5 && font[code[digit] - '0'][cy * 3 + column] == '1';
                pixels[y * stride + x * 3] = pixels[y * stride + x * 3 + 1] = pixels[y * stride + x * 3 + 2] = on ? (byte)40 : (byte)230;
            }
            using var memory = new MemoryStream();
            using var writer = new BinaryWriter(memory);
            writer.Write((byte)'B'); writer.Write((byte)'M'); writer.Write(54 + pixels.Length); writer.Write(0); writer.Write(54);
            writer.Write(40); writer.Write(width); writer.Write(height); writer.Write((short)1); writer.Write((short)24);
            writer.Write(0); writer.Write(pixels.Length); writer.Write(2835); writer.Write(2835); writer.Write(0); writer.Write(0);
            writer.Write(pixels);
            return memory.ToArray();
        }
    }
}
