// Stands in for the ERIB node's session requests: postCSALogin.do (the CSA token traded for a
// session cookie, with the contacts-message and region-choice stages), logoff.do,
// renewSession.do, the UFS and chat tokens (getToken.do) and the customer's permissions.
using BankServer.Csa;
using Jaltario.Common.Models;

namespace BankServer.Erib
{
    public static class SessionArea
    {
        /// <summary>The UFS server's host that getToken.do names (redirected like every host).</summary>
        public const string UfsHost = "ufs.online.bank.example";
        public const string MessengerHost = "messenger.online.bank.example";

        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Map(app, bank, "/postCSALogin.do", call =>
            {
                var session = call.Session;
                if (call["token"] != null)
                {
                    var tokens = bank.State<CsaState>().Tokens;
                    if (!tokens.Remove(call["token"], out var token))
                    {
                        return Erib.Failed<LoginGuidResponse>("Сеанс входа истек. Войдите в приложение заново.");
                    }
                    session = Session.Open(call.Http, bank);
                    session.Items["login"] = token;
                    // The bank has a message about the customer's contacts to show once per sign-in.
                    var message = bank.Section<string>("contactsMessage");
                    if (!string.IsNullOrEmpty(message))
                    {
                        return new LoginGuidResponse { ContactsMessage = message };
                    }
                }
                else if (session == null || !session.Items.ContainsKey("login"))
                {
                    return Erib.Failed<LoginGuidResponse>("Сеанс входа истек. Войдите в приложение заново.");
                }
                else if (call.Operation == "chooseRegion")
                {
                    var region = Regions(bank).FirstOrDefault(r => r.Id == call["regionId"]);
                    if (region == null)
                    {
                        return Erib.Failed<LoginGuidResponse>("Выберите регион из списка.", elementId: "regionId");
                    }
                    bank.Customer.RegionId = region.Id;
                    bank.Customer.RegionName = region.Name;
                }
                // With no region yet, the customer chooses one first.
                if (string.IsNullOrEmpty(bank.Customer.RegionId))
                {
                    return new LoginGuidResponse { ChooseRegionStage = true };
                }
                session.Items["signedIn"] = true;
                var login = (LoginToken)session.Items["login"];
                return new LoginGuidResponse
                {
                    LoginCompleted = true,
                    IsAfterRegistration = login.AfterRegistration,
                    Person = Person(bank, session),
                };
            });

            Erib.Map(app, bank, "/logoff.do", call =>
            {
                call.Session?.Close(call.Http, bank);
                return Erib.Ok();
            });

            Erib.Map(app, bank, "/private/renewSession.do", call => Erib.Ok());

            Erib.Map(app, bank, "/private/unifiedClientSession/getToken.do", call =>
            {
                var token = Guid.NewGuid().ToString("N");
                call.Session.Tokens.Add(token);
                return new GetTokenResponse { Token = token, Host = call["systemName"] == "messenger" ? MessengerHost : UfsHost };
            });

            Erib.Map(app, bank, "/private/permissions.do", call =>
                new PermissionsResponse<Permission> { Permissions = bank.Section<Permission[]>("permissions") });

            Erib.Map(app, bank, "/private/extendedPermissions.do", call =>
                new PermissionsResponse<ExtendedPermission> { Permissions = bank.Section<ExtendedPermission[]>("extendedPermissions") });
        }

        /// <summary>The regions of the data file ("regions": id, name).</summary>
        public static List<Region> Regions(Bank bank)
        {
            return bank.Section<List<Region>>("regions") ?? new List<Region>();
        }

        public static PersonType Person(Bank bank, Session session)
        {
            var customer = bank.Customer;
            return new PersonType
            {
                SurName = customer.SurName,
                FirstName = customer.FirstName,
                PatrName = customer.PatrName,
                LoginId = customer.Login,
                ClientId = "1",
                // The customer has the universal banking agreement (the app's "Online" kind), so deposits, goals and metal accounts open.
                CreationType = new Jaltario.Core.EnumHolder<CreationType>(CreationType.Online),
                LastLogonDate = session.Started.ToString("dd.MM.yyyy'T'HH:mm:ss"),
                Region = customer.RegionId == null ? null : new Region { Id = customer.RegionId, Name = customer.RegionName },
            };
        }
    }
}
