// Stands in for the bank's messenger (https://{messenger host}/api/...): the device's sign-in
// with the ERIB token (auth_erib) and the WebSocket at /api/ws/{token}, whose frames
// ({token, method, on_method, id, timestamp, data}) carry the profile, the conversations, a dialog
// created by phone, a conversation's history, the texts the customer sends (acknowledged, kept
// and listed) and the last message read. Frames the client sends are answered or acknowledged
// with "on"; the client acknowledges the server's own frames the same way.
using System.Net.WebSockets;
using System.Text;
using System.Text.RegularExpressions;
using Jaltario.Api.MessengerNew;
using Jaltario.MessengerNew;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AuthResponse = Jaltario.Api.MessengerNew.AuthResponse;

namespace BankServer.Chat
{
    public sealed class MessengerConversation
    {
        public long Id;
        public string Phone;
        public string Title;
        public long LastReadMessageId;
        /// <summary>The UFS session the app handed on to the bank in this conversation.</summary>
        public string UfsSession;
        public List<LastMessage<ChatMessageData>> Messages { get; } = new List<LastMessage<ChatMessageData>>();
    }

    public sealed class MessengerState
    {
        /// <summary>The tokens auth_erib gave, which open the WebSocket.</summary>
        public HashSet<string> Tokens { get; } = new HashSet<string>();
        public List<MessengerConversation> Conversations { get; } = new List<MessengerConversation>();
        public long LastId;
    }

    public static class Messenger
    {
        /// <summary>The customer's id in the messenger.</summary>
        public const int UserId = 1;

        public static void Map(WebApplication app, Bank bank)
        {
            var state = bank.State<MessengerState>();
            // The customer's conversations with the bank that the data file names ("messenger": phone, title).
            foreach (var seed in bank.Data["messenger"]?["conversations"] ?? new JArray())
            {
                state.Conversations.Add(new MessengerConversation { Id = ++state.LastId, Phone = (string)seed["phone"], Title = (string)seed["title"] });
            }

            Ufs.Ufs.Map(app, bank, "/api/device/auth_erib", c =>
            {
                var token = c.Body["token"]?.ToString();
                if (token == null || !bank.Sessions.Values.Any(s => s.Tokens.Remove(token)))
                {
                    return Results.StatusCode(403);
                }
                var authToken = Guid.NewGuid().ToString("N");
                state.Tokens.Add(authToken);
                return new AuthResponse { Token = authToken, AlreadyHasName = true };
            });

            app.UseWebSockets();
            app.Map("/api/ws/{token}", async (string token, HttpContext http) =>
            {
                if (!http.WebSockets.IsWebSocketRequest)
                {
                    return Results.BadRequest();
                }
                using var socket = await http.WebSockets.AcceptWebSocketAsync();
                using var stop = CancellationTokenSource.CreateLinkedTokenSource(http.RequestAborted, app.Lifetime.ApplicationStopping);
                await Serve(bank, state, token, socket, stop.Token);
                return Results.Empty;
            });
        }

        private static async Task Serve(Bank bank, MessengerState state, string token, WebSocket socket, CancellationToken stop)
        {
            var buffer = new byte[64 * 1024];
            var text = new StringBuilder();
            while (socket.State == WebSocketState.Open)
            {
                WebSocketReceiveResult received;
                try
                {
                    received = await socket.ReceiveAsync(buffer, stop);
                }
                catch (Exception ex) when (ex is WebSocketException || ex is OperationCanceledException)
                {
                    return;
                }
                if (received.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                    return;
                }
                text.Append(Encoding.UTF8.GetString(buffer, 0, received.Count));
                if (!received.EndOfMessage)
                {
                    continue;
                }
                List<object> replies;
                lock (bank)
                {
                    replies = Handle(bank, state, token, JObject.Parse(text.ToString()));
                }
                text.Clear();
                foreach (var reply in replies)
                {
                    var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply));
                    await socket.SendAsync(bytes, WebSocketMessageType.Text, true, stop);
                }
            }
        }

        /// <summary>The frames that answer one frame of the client (none for its acknowledgements).</summary>
        private static List<object> Handle(Bank bank, MessengerState state, string token, JObject frame)
        {
            var id = frame["id"]?.ToObject<long>() ?? 0;
            var method = frame["method"]?.ToString();
            var data = frame["data"] as JObject ?? new JObject();
            if (!state.Tokens.Contains(token) || frame["token"]?.ToString() != token)
            {
                // The client signs in again on 403.
                return new List<object> { new JObject { ["method"] = "unauthorized", ["id"] = id, ["error"] = new JObject { ["status_code"] = 403, ["reason"] = "token is unknown" } } };
            }
            MessengerConversation Conversation(string key) => state.Conversations.FirstOrDefault(c => c.Id == data[key]?.ToObject<long>());
            switch (method)
            {
                case "on":
                    return new List<object>();
                case "get_profile":
                    return new List<object> { Frame(token, MessengerApiMethod.Profile, default, id, Profile(bank)) };
                case "get_conversations":
                    return new List<object> { Frame(token, MessengerApiMethod.ReceiveConversations, default, id, new Conversations { ConversationArray = state.Conversations.Select(Listed).ToArray() }) };
                case "create_dialog_by_phone":
                {
                    var phone = Regex.Replace(data["phone"]?.ToString() ?? string.Empty, "[^0-9]", string.Empty);
                    if (phone.Length == 0)
                    {
                        return new List<object> { On(token, MessengerApiMethod.CreateDialogByPhone, id, new CreateDialogResponse { Success = false, Errors = new[] { new Error { Reason = "phone is empty" } } }) };
                    }
                    var conversation = state.Conversations.FirstOrDefault(c => c.Phone == phone);
                    if (conversation == null)
                    {
                        conversation = new MessengerConversation { Id = ++state.LastId, Phone = phone, Title = phone };
                        state.Conversations.Add(conversation);
                    }
                    return new List<object> { On(token, MessengerApiMethod.CreateDialogByPhone, id, new CreateDialogResponse { Success = true, Id = (int)conversation.Id, DialogId = conversation.Id, Phone = phone, Title = conversation.Title }) };
                }
                case "get_history":
                {
                    var conversation = Conversation("conversation_id");
                    return new List<object> { On(token, MessengerApiMethod.GetHistory, id, new HistoryMessage { Messages = conversation?.Messages.ToList() ?? new List<LastMessage<ChatMessageData>>() }) };
                }
                case "send_text_message":
                {
                    var conversation = Conversation("conversation_id");
                    if (conversation == null)
                    {
                        return new List<object> { new JObject { ["method"] = "on", ["on_method"] = method, ["id"] = id, ["token"] = token, ["error"] = new JObject { ["status_code"] = 400, ["reason"] = "no such conversation" } } };
                    }
                    // The app answers the bank's request for its UFS session with it, as a chat message.
                    if (data["chat_message"] is JObject chatMessage)
                    {
                        conversation.UfsSession = chatMessage["params"]?["sid"]?.ToString();
                        return new List<object> { On(token, MessengerApiMethod.SendTextMessage, id, data) };
                    }
                    var text = data["message"]?.Type == JTokenType.String ? data["message"].ToString() : data["message"]?["params"]?["text"]?.ToString();
                    var message = new LastMessage<ChatMessageData>
                    {
                        Id = ++state.LastId,
                        ConversationId = conversation.Id,
                        UserId = data["user_id"]?.ToObject<int>() ?? UserId,
                        Type = MessageFunction.Text,
                        ChatMessage = new ChatMessageData { MessageName = MessageType.UserText, Params = new MessageParams { Text = text } },
                        CreatedAt = DateTimeOffset.Now.ToUnixTimeSeconds(),
                        MessageStatus = MessageStatus.Sent,
                    };
                    conversation.Messages.Add(message);
                    var clientMessageId = data["client_message_id"]?.ToObject<long>() ?? 0;
                    var created = new CreateMessage
                    {
                        Message = new ClientMessage<AnswerMessage>
                        {
                            Id = message.Id,
                            ClientMessageId = clientMessageId,
                            ConversationId = conversation.Id,
                            UserId = message.UserId,
                            MessageStatus = MessageStatus.Sent,
                            MessageType = MessageFunction.Text,
                            DateTime = DateTime.Now,
                            Message = new AnswerMessage { Id = message.Id, CreatedAt = message.CreatedAt, ClientMessageId = clientMessageId, MessageStatus = MessageStatus.Sent, DialogId = conversation.Id, ConversationId = conversation.Id },
                        },
                    };
                    // Acknowledged, then received by the bank.
                    message.MessageStatus = MessageStatus.Received;
                    return new List<object>
                    {
                        On(token, MessengerApiMethod.SendTextMessage, id, created),
                        Frame(token, MessengerApiMethod.MessageStatusUpdated, default, ++state.LastId, new MessageStatusUpdated { MessageId = message.Id, MessageStatus = MessageStatus.Received }),
                    };
                }
                case "update_last_read_message":
                {
                    var conversation = Conversation("conversation_id");
                    var messageId = data["message_id"]?.ToObject<long>() ?? 0;
                    var known = conversation?.Messages.Any(m => m.Id == messageId) == true;
                    if (known && messageId > conversation.LastReadMessageId)
                    {
                        conversation.LastReadMessageId = messageId;
                    }
                    return new List<object> { On(token, MessengerApiMethod.UpdateLastReadMessage, id, new UpdateLastReadMessageResponse { ConversationId = conversation?.Id ?? 0, LastReadMessageId = conversation?.LastReadMessageId ?? 0, Result = known }) };
                }
                default:
                    // send_command and any other frame: acknowledged.
                    return new List<object> { new JObject { ["method"] = "on", ["on_method"] = method, ["id"] = id, ["token"] = token, ["data"] = data } };
            }
        }

        private static Message<object> Frame(string token, MessengerApiMethod method, MessengerApiMethod onMethod, long id, object data) => new Message<object>
        {
            Token = token,
            MessengerApiMethod = method,
            OnMessengerApiMethod = onMethod,
            Id = id,
            Timestamp = DateTimeOffset.Now.ToUnixTimeMilliseconds(),
            Data = data,
        };

        private static Message<object> On(string token, MessengerApiMethod onMethod, long id, object data) => Frame(token, MessengerApiMethod.On, onMethod, id, data);

        private static Profile Profile(Bank bank) => new Profile
        {
            Id = UserId,
            Phone = bank.Customer.Phone,
            LastName = bank.Customer.SurName,
            FirstName = bank.Customer.FirstName,
            MiddleName = bank.Customer.PatrName,
            EribClientId = "1",
            IsActive = true,
            Active = true,
            Registered = true,
            RegularUser = true,
        };

        private static Conversation Listed(MessengerConversation conversation) => new Conversation
        {
            Id = conversation.Id,
            DialogId = conversation.Id,
            Phone = conversation.Phone,
            Title = conversation.Title,
            Success = true,
            InvolvedUsersIds = new long[] { UserId },
            LastMessage = conversation.Messages.LastOrDefault(),
            LastReadMessageId = conversation.LastReadMessageId,
            LastUpdatedAt = conversation.Messages.LastOrDefault()?.CreatedAt ?? 0,
            UnreadMsgCount = conversation.Messages.Count(m => m.Id > conversation.LastReadMessageId && m.UserId != UserId),
        };
    }
}
