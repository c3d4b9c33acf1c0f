// Stands in for the bank's static configuration server (https://stat.online.example/PhizIC-res/
// mapicfg/...): the app's main configuration, built from the data file's "configuration" params,
// where "{server}" (scheme, host and port) and "{host}" (host and port) stand for this server's
// own address, so the UFS host and the push servers it names are this server too.
using Jaltario.Common.Configuration;
using Jaltario.Common.Configuration.AppConfigSetting;
using Newtonsoft.Json.Linq;

namespace BankServer.Config
{
    public static class Configuration
    {
        public static void Map(WebApplication app, Bank bank)
        {
            Erib.Erib.MapAt(app, bank, "/PhizIC-res/mapicfg/windowsconfiguration_prom.xml", false, call =>
                new AppConfigSettings { Parameters = OwnAddress(bank.Data["configuration"], call.Http.Request).ToObject<List<Param>>() });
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
