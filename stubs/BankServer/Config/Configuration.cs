// Stands in for the bank's static configuration server (https://stat.online.example/PhizIC-res/
// mapicfg/...): the app's main configuration, built from the data file's "configuration" params,
// where "{server}" (scheme, host and port) and "{host}" (host and port) stand for this server's
// own address, so the UFS host and the push servers it names are this server too. The marketplace
// (newmarketplace) is on, and its promo file (promo/{node}.promo_2_wp.xml) recommends the data
// file's provider categories with their providers. The licence agreement, the user's manual and the
// analytics agreement the configuration links to are the data file's "licenseAgreement", "manual" and
// "analyticsAgreement", as pages of this server.
using BankServer.Erib;
using Jaltario.Common.Configuration;
using Jaltario.Common.Configuration.AppConfigSetting;
using Jaltario.ServicePayment;
using Newtonsoft.Json.Linq;

namespace BankServer.Config
{
    public static class Configuration
    {
        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Erib.MapAt(app, bank, "/PhizIC-res/mapicfg/windowsconfiguration_prom.xml", false, call =>
                new AppConfigSettings { Parameters = OwnAddress(bank.Data["configuration"], call.Http.Request).ToObject<List<Param>>()
                    .Append(new Param { Name = "newmarketplace", Enabled = true }).ToList() });

            Erib.Erib.MapAt(app, bank, "/PhizIC-res/mapicfg/promo/{node}.promo_2_wp.xml", false, call =>
            {
                var providers = Providers.All(bank);
                return new ServicesRecommendedResponce
                {
                    Categories = bank.Section<List<ProviderCategory>>("providerCategories").Select(c => new CategoryRecommended
                    {
                        Id = c.Id,
                        Title = c.Title,
                        Description = string.Join(", ", providers.Where(p => p.CategoryId == c.Id).Select(p => p.Name)),
                        IsEnabled = providers.Any(p => p.CategoryId == c.Id),
                    }).ToArray(),
                    Providers = providers.Select(p => new ProviderRecommended
                    {
                        Id = p.Id,
                        BillingId = p.Billing,
                        Title = p.Name,
                        Description = string.Join(", ", p.Services.Select(s => s.Name)),
                        Category = p.CategoryId,
                    }).ToArray(),
                };
            });

            foreach (var name in new[] { "licenseAgreement", "manual", "analyticsAgreement" })
            {
                app.MapGet($"/PhizIC-res/{name}.html", () =>
                {
                    var page = bank.Data[name];
                    return Results.Content($"<html><head><title>{page["title"]}</title></head><body><h1>{page["title"]}</h1><p>{page["text"]}</p></body></html>",
                        "text/html; charset=utf-8");
                });
            }
        }

        /// <summary>The data file's section with {server} and {host} replaced by the address the request came to.</summary>
        public static JToken OwnAddress(JToken section, HttpRequest request)
        {
            var text = section.ToString()
                .Replace("{server}", $"{request.Scheme}://{request.Host}")
                .Replace("{host}", request.Host.ToString());
            return JToken.Parse(text);
        }
    }
}
