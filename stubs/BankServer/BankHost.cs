// The replacement of the bank's servers (CSA sign-in, the ERIB node, configuration files, UFS,
// push, map): one ASP.NET Core host on one address; each server's area maps its own routes.
using BankServer.Erib;

namespace BankServer
{
    public static class BankHost
    {
        /// <summary>The setting naming the address to listen on.</summary>
        public const string UrlVariable = "JALTARIO_SERVER_URL";
        public const string DefaultUrl = "http://127.0.0.1:8080";

        /// <summary>
        /// Builds the server on url (default: JALTARIO_SERVER_URL, else http://127.0.0.1:8080) over
        /// the given bank (default: the one the data file seeds). Port 0 takes a free port.
        /// </summary>
        public static WebApplication Create(string[] args, string url = null, Bank bank = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(url ?? Environment.GetEnvironmentVariable(UrlVariable) ?? DefaultUrl);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var app = builder.Build();
            bank = bank ?? Bank.Load();

            // Each area maps its routes; a new area adds its line here.
            Csa.Csa.Map(app, bank);
            Csa.SelfRegistration.Map(app, bank);
            SessionArea.Map(app, bank);
            Payments.Map(app, bank);
            Config.Configuration.Map(app, bank);
            Products.Map(app, bank);
            Images.Map(app, bank);
            PaymentForms.Map(app, bank);
            AccountClosing.Map(app, bank);
            Templates.Map(app, bank);
            AutoPayments.Map(app, bank);
            Providers.Map(app, bank);
            Clients.Map(app, bank);
            Crowdgifting.Map(app, bank);
            Config.Deposits.Map(app, bank);
            Deposits.Map(app, bank);
            Mail.Map(app, bank);
            Targets.Map(app, bank);
            Alf.Map(app, bank);
            Profile.Map(app, bank);
            Ima.Map(app, bank);
            LoanOffers.Map(app, bank);
            Ufs.UfsSessions.Map(app, bank);
            Ufs.Gosuslugi.Map(app, bank);
            Ufs.MobileBankArea.Map(app, bank);
            Chat.Chat.Map(app, bank);
            Chat.Messenger.Map(app, bank);
            Push.Push.Map(app, bank);
            Map.MapArea.Map(app, bank);

            // A request no area answers is named on the console.
            app.MapFallback((HttpContext http) =>
            {
                Console.WriteLine($"not answered: {http.Request.Method} {http.Request.Path}{http.Request.QueryString}");
                return Results.NotFound();
            });
            return app;
        }
    }
}
