// Stands in for the bank's picture server (the absolute https addresses of provider, category,
// history and goal pictures in the replies, all under /images/): a small placeholder picture each.
namespace BankServer.Erib
{
    public static class Images
    {
        /// <summary>The address replies give a picture under (redirected to this server like every host).</summary>
        public const string BaseUrl = "https://stat.online.example/images/";

        /// <summary>A 1x1 grey PNG.</summary>
        private static readonly byte[] Placeholder = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGM4AAAAwgDBUl5XUQAAAABJRU5ErkJggg==");

        public static void Map(WebApplication app, Bank bank)
        {
            app.MapGet("/images/{**path}", () => Results.Bytes(Placeholder, "image/png"));
        }
    }
}
