// Stands in for the node's customer profile: profile/info.do, the avatar (uploaded, cropped into
// place, removed; served back under /avatar/{size}/{kind}/{path}), the regions (the data file's
// "regions", those with a parentId under their parent) and the region chosen ("0": all), the notification
// settings and the device's push token, and the telecom phone list of the data file's "telecomPhones".
using System.Text;
using Jaltario.Common.Models;
using Jaltario.Contacts;
using Jaltario.Core;
using Jaltario.Payments;
using Jaltario.Telecom;

namespace BankServer.Erib
{
    /// <summary>A region of the data file's "regions".</summary>
    public sealed class RegionSeed
    {
        public string Id;
        public string Name;
        public string ParentId;
    }

    public sealed class ProfileState
    {
        /// <summary>The picture uploaded and not yet saved, and the avatar saved, by its path.</summary>
        public byte[] Uploaded;
        public string UploadedPath;
        public string AvatarPath;
        public byte[] Avatar;
        /// <summary>The channel of each notification event (login, operations...).</summary>
        public readonly Dictionary<NotificationsEventType, NotificationsChannelType> Channels = new Dictionary<NotificationsEventType, NotificationsChannelType>
        {
            [NotificationsEventType.login] = NotificationsChannelType.sms,
            [NotificationsEventType.operations] = NotificationsChannelType.sms,
        };
        /// <summary>The device's push token, once push is enabled.</summary>
        public string PushToken;
    }

    public static class Profile
    {
        /// <summary>The app's first region, «Все регионы»: chosen, the customer pays the providers of every region.</summary>
        public static readonly Region AllRegions = new Region { Id = "0", Name = "Все регионы" };

        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Map(app, bank, "/private/profile/info.do", call =>
            {
                var person = SessionArea.Person(bank, call.Session);
                person.AvatarPath = bank.State<ProfileState>().AvatarPath;
                person.TarifPlan = "0";
                person.DaldaRex = true;
                return new ProfileInfoResponse { Detail = person };
            });

            Erib.Map(app, bank, "/private/profile/avatar.do", call =>
            {
                var state = bank.State<ProfileState>();
                switch (call.Operation)
                {
                    case "upload":
                        if (call.File == null || call.File.Length == 0)
                        {
                            return Erib.Failed<AvatarUploadResponse>("Выберите фотографию.");
                        }
                        state.Uploaded = call.File;
                        state.UploadedPath = $"{bank.Customer.Login}/{bank.NextId()}.jpg";
                        return new AvatarUploadResponse { Path = state.UploadedPath };
                    case "save":
                        if (state.Uploaded == null)
                        {
                            return Erib.Failed<EmptyResponse>("Сначала загрузите фотографию.");
                        }
                        // The picture is kept as sent: the app crops it itself and saves the whole of it.
                        state.Avatar = state.Uploaded;
                        state.AvatarPath = state.UploadedPath;
                        state.Uploaded = null;
                        return Erib.Ok();
                    case "delete":
                        state.Avatar = null;
                        state.AvatarPath = null;
                        return Erib.Ok();
                }
                return Erib.Failed<EmptyResponse>("Операция недоступна.");
            });

            app.MapGet("/avatar/{size}/{kind}/{**path}", (string path) =>
            {
                lock (bank)
                {
                    var state = bank.State<ProfileState>();
                    return state.AvatarPath == path ? Results.Bytes(state.Avatar, "image/jpeg") : Results.NotFound();
                }
            });

            Erib.Map(app, bank, "/private/dictionary/regions.do", call =>
            {
                var parent = call["parentId"];
                var regions = (bank.Section<List<RegionSeed>>("regions") ?? new List<RegionSeed>()).Where(r => r.ParentId == parent).ToList();
                // "0", the app's own «Все регионы», has no regions under it.
                if (parent != null && parent != AllRegions.Id && regions.Count == 0 && bank.Section<List<RegionSeed>>("regions")?.Any(r => r.Id == parent) != true)
                {
                    return Erib.Failed<RegionsResponse>("Регион не найден.");
                }
                return new RegionsResponse { Regions = regions.Select(r => new Region { Id = r.Id, Name = r.Name, Description = r.Name }).ToArray() };
            });

            Erib.Map(app, bank, "/private/profile/region.do", call =>
            {
                var region = SessionArea.Regions(bank).Append(AllRegions).FirstOrDefault(r => r.Id == call["regionId"]);
                if (region == null)
                {
                    return Erib.Failed<EmptyResponse>("Выберите регион из списка.", elementId: "regionId");
                }
                bank.Customer.RegionId = region.Id;
                bank.Customer.RegionName = region.Name;
                return Erib.Ok();
            });

            Erib.Map(app, bank, "/private/notificationSettings.do", call =>
            {
                var state = bank.State<ProfileState>();
                if (call.Operation == "choose")
                {
                    if (!Enum.TryParse<NotificationsEventType>(call["event"], out var kind) || !state.Channels.ContainsKey(kind)
                        || !Enum.TryParse<NotificationsChannelType>(call["channel"], out var channel))
                    {
                        return Erib.Failed<EmptyResponse>("Выберите способ получения уведомлений.");
                    }
                    state.Channels[kind] = channel;
                    return Erib.Ok();
                }
                return new NotificationSettingsResponse
                {
                    Login = Setting(bank, state.Channels[NotificationsEventType.login], true),
                    Operations = Setting(bank, state.Channels[NotificationsEventType.operations], true),
                    Help = Setting(bank, NotificationsChannelType.sms, false),
                    OperationConfirm = Setting(bank, NotificationsChannelType.sms, false),
                    NeedLoginConfirm = false,
                };
            });

            Erib.Map(app, bank, "/private/push/enable.do", call => PushToken(bank, call));
            Erib.Map(app, bank, "/private/push/update.do", call => PushToken(bank, call));
            Erib.Map(app, bank, "/private/push/remove.do", call =>
            {
                var state = bank.State<ProfileState>();
                state.PushToken = null;
                // Without push the notifications come by SMS.
                foreach (var kind in state.Channels.Where(c => c.Value == NotificationsChannelType.push).Select(c => c.Key).ToList())
                {
                    state.Channels[kind] = NotificationsChannelType.sms;
                }
                return Erib.Ok();
            });

            Erib.Map(app, bank, "/private/getListDaldaRexPhones.do", call => new TelecomPhoneListResponse
            {
                DaldaRexPhonesList = new DaldaRexPhonesList
                {
                    // The data file's "telecomPhones"; with none the app shows its non-client page.
                    Phones = Ufs.MobileBankArea.TelecomPhones(bank)
                        .Select(p => new TelecomPhone { MaskPhoneNumber = Masked(p.Phone), EncryptPhoneNumber = Convert.ToBase64String(Encoding.UTF8.GetBytes(p.Phone)) }).ToList(),
                    // What the customer paid for one of the phones last time, else 300.
                    RecommendedSum = bank.Operations.FirstOrDefault(o => Ufs.MobileBankArea.TelecomPhones(bank).Any(p => o.Description?.Contains(p.Phone) == true))?.Amount.ToString("0") ?? "300",
                    DaldaRexProviderID = bank.Data["telecomProviderId"]?.ToString(),
                },
            });
        }

        private static object PushToken(Bank bank, Call call)
        {
            if (string.IsNullOrEmpty(call["token"]))
            {
                return Erib.Failed<EmptyResponse>("Не получен адрес push-уведомлений.");
            }
            bank.State<ProfileState>().PushToken = call["token"];
            return Erib.Ok();
        }

        private static NotificationSetting Setting(Bank bank, NotificationsChannelType channel, bool editable)
        {
            return new NotificationSetting
            {
                Code = new EnumHolder<NotificationsChannelType>(channel),
                Address = channel == NotificationsChannelType.push ? "Windows Phone" : channel == NotificationsChannelType.sms ? MaskedPhone(bank) : null,
                Editable = editable,
            };
        }

        /// <summary>The customer's phone as the bank shows it: +7 (916) ***-**-67.</summary>
        public static string MaskedPhone(Bank bank)
        {
            return Masked(bank.Customer.Phone);
        }

        /// <summary>A phone as the bank shows it.</summary>
        public static string Masked(string phone)
        {
            return $"{phone.Substring(0, 2)} ({phone.Substring(2, 3)}) ***-**-{phone.Substring(phone.Length - 2)}";
        }
    }
}
