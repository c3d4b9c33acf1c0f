// Stands in for the bank's push servers (the configuration's PushPlatformID addresses, here
// {server}/push/service/...): it keeps a message for each of the customer's registered devices
// whenever the bank records an operation for them (Bank.OperationRecorded) or another area tells
// it of something (Keep), and hands the messages out page by page by sync token. A device is the
// deviceUid of the security token, the devID the app registered with at the sign-in (CSA). The
// notification service that would show a toast on the phone is a line on this console.
using System.Globalization;
using System.Text;
using BankServer.Csa;
using Jaltario.Common;
using Jaltario.Common.Db;
using Jaltario.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BankServer.Push
{
    /// <summary>A message kept for one device.</summary>
    public sealed class PushMessage
    {
        /// <summary>Increasing, also across restarts of this server (the app keeps its sync token).</summary>
        public long Sequence;
        public string MessageId;
        public DateTime SentAt;
        public string ShortMessage;
        public string FullMessage;
        public bool Received;
        public bool Read;
    }

    /// <summary>A device as the push server knows it: its subscription and its messages, oldest first.</summary>
    public sealed class PushDevice
    {
        public bool Subscribed = true;
        public string PushAddress;
        public string SecurityToken;
        public readonly List<PushMessage> Messages = new List<PushMessage>();
    }

    /// <summary>The push server's state: devices by deviceUid.</summary>
    public sealed class PushState
    {
        public readonly Dictionary<string, PushDevice> Devices = new Dictionary<string, PushDevice>();
        public long LastSequence;
    }

    public static class Push
    {
        /// <summary>Messages in one getMessages reply; the app asks again while more are left.</summary>
        public const int PageSize = 5;

        private static readonly CultureInfo Russian = CultureInfo.GetCultureInfo("ru-RU");

        public static void Map(WebApplication app, Bank bank)
        {
            bank.OperationRecorded += operation => Keep(bank, Text(operation), MfmNotificationType.TransactionNotify);

            MapService(app, bank, "getMessages", (device, form) =>
            {
                long.TryParse(form("syncToken"), out var syncToken);
                var left = device == null ? new List<PushMessage>() : device.Messages.Where(m => m.Sequence > syncToken).ToList();
                var page = left.Take(PageSize).ToList();
                return new
                {
                    NeedYetAnotherRequest = left.Count > page.Count,
                    NeedSessionKey = false,
                    NextSyncToken = page.Count == 0 ? form("syncToken") : page.Last().Sequence.ToString(),
                    MessageList = page.Select(m => new
                    {
                        messageId = m.MessageId,
                        sentAt = new DateTimeOffset(m.SentAt).ToUnixTimeMilliseconds().ToString(),
                        shortMessage = m.ShortMessage,
                        fullMessage = m.FullMessage,
                    }).ToArray(),
                    SecuredMessagesAvailable = false,
                };
            });
            MapService(app, bank, "messagesReceived", (device, form) => Mark(device, form("messageIds"), m => m.Received = true));
            MapService(app, bank, "messagesRead", (device, form) => Mark(device, form("messageIds"), m => m.Read = m.Received = true));
            MapService(app, bank, "subscription", (device, form) =>
            {
                if (device != null) device.Subscribed = string.Equals(form("enabled"), "true", StringComparison.OrdinalIgnoreCase);
                return null;
            });
            MapService(app, bank, "update", (device, form) =>
                new { NeedYetAnotherRequest = false, NeedSessionKey = false, SecuredMessagesAvailable = false });
            MapService(app, bank, "resetNewMessageCounter", (device, form) => null);
        }

        /// <summary>
        /// Keeps a message for each registered device of the customer whose subscription is on.
        /// </summary>
        public static void Keep(Bank bank, string text, MfmNotificationType type)
        {
            var state = bank.State<PushState>();
            var fullMessage = new PushFullMessage
            {
                Text = text,
                Parameters = new PushFullMessage.PushParameters { NotificationType = new EnumHolder<MfmNotificationType>(type) },
            }.Obj2XmlStr();
            foreach (var registration in bank.State<CsaState>().Registrations.Values.Where(r => r.Pin != null && r.DeviceId != null))
            {
                var device = Device(state, registration.DeviceId);
                if (!device.Subscribed) continue;
                var sequence = state.LastSequence = Math.Max(state.LastSequence + 1, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                device.Messages.Add(new PushMessage
                {
                    Sequence = sequence,
                    MessageId = "m" + sequence,
                    SentAt = DateTime.Now,
                    ShortMessage = text,
                    FullMessage = fullMessage,
                });
                // What the notification service would show on the device: a toast whose launch argument opens the message.
                Console.WriteLine($"push to device {registration.DeviceId}: {text} (toast launch: {JsonConvert.SerializeObject(new LocalPush(LocalPushType.Default, "m" + sequence))})");
            }
        }

        /// <summary>What the customer is told of an operation: which product, how much, to or from whom.</summary>
        private static string Text(Operation operation)
        {
            var amount = operation.Amount.ToString("N2", Russian) + " " + operation.Currency;
            if (operation.From == null)
            {
                return $"{Name(operation.To)}: зачисление {operation.ToAmount.ToString("N2", Russian)} {operation.To.Currency}" +
                       (operation.Counterpart == null ? "" : $" от {operation.Counterpart}") + $". Остаток {Balance(operation.To)}";
            }
            var to = operation.To != null ? Name(operation.To) : operation.Counterpart ?? operation.Description;
            return $"{Name(operation.From)}: {operation.Description ?? "списание"} {amount}, {to}. Остаток {Balance(operation.From)}";
        }

        private static string Name(Product product)
        {
            var number = product.Number ?? string.Empty;
            return product.Name + " " + number.Substring(Math.Max(0, number.Length - 4));
        }

        private static string Balance(Product product)
        {
            return product.Balance.ToString("N2", Russian) + " " + product.Currency;
        }

        private static object Mark(PushDevice device, string ids, Action<PushMessage> mark)
        {
            var wanted = (ids ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries);
            foreach (var message in device?.Messages.Where(m => wanted.Contains(m.MessageId)) ?? Enumerable.Empty<PushMessage>())
            {
                mark(message);
            }
            return null;
        }

        private static PushDevice Device(PushState state, string deviceUid)
        {
            if (!state.Devices.TryGetValue(deviceUid, out var device))
            {
                state.Devices[deviceUid] = device = new PushDevice();
            }
            return device;
        }

        /// <summary>
        /// Maps POST {server}/push/service/{method}: the form's securityToken (a JSON object) names
        /// the device; a device the sign-in never registered gets nothing. The reply is the push
        /// servers' envelope {ErrorCode, ErrorDetail, Data}.
        /// </summary>
        private static void MapService(WebApplication app, Bank bank, string method, Func<PushDevice, Func<string, string>, object> handler)
        {
            app.MapPost("/push/service/" + method, async (HttpContext http) =>
            {
                var form = await http.Request.ReadFormAsync();
                string Field(string name) => form.TryGetValue(name, out var value) ? value.ToString() : null;
                JObject token;
                try
                {
                    token = JObject.Parse(Field("securityToken") ?? string.Empty);
                }
                catch (JsonReaderException)
                {
                    return Reply(new { ErrorCode = "INVALID_SECURITY_TOKEN", ErrorDetail = "securityToken is not readable" });
                }
                lock (bank)
                {
                    var deviceUid = (string)token["deviceUid"];
                    var registered = bank.State<CsaState>().Registrations.Values.Any(r => r.Pin != null && r.DeviceId == deviceUid);
                    var device = registered ? Device(bank.State<PushState>(), deviceUid) : null;
                    if (device != null)
                    {
                        device.PushAddress = (string)token["pushAddress"];
                        device.SecurityToken = Field("securityToken");
                    }
                    return Reply(new { Data = handler(device, Field) });
                }
            });
        }

        private static IResult Reply(object envelope)
        {
            return Results.Text(JsonConvert.SerializeObject(envelope), "application/json", Encoding.UTF8);
        }
    }
}
