/*
 * Checks push notifications and map queries against an in-process bank server, calling the app's
 * own services from a freshly built container. Each test starts its own server with `await using`,
 * so the server is disposed when the test ends and no state carries over. The push test must
 * follow a fixed order before the server sends anything: register, load the configuration, start
 * the push client, then make a transfer. Asynchronous effects on both sides are awaited with the
 * polling helper `Until`. The map tests query `IMapManager` from one fixed point and check
 * ordering, kind filtering, counts and the pin's detail view.
 */
using BankServer.Csa;
using BankServer.Push;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Services;
using Jaltario.Map;
using Jaltario.Pages.Map.Controls;
using Jaltario.RequestManagers.Erib;
using Jaltario.ViewModels.Profile;
using Windows.UI.Xaml.Controls;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// Push notifications, the map and the partners against the replacement bank server, through
    /// the app's own push service, view models and map manager.
    /// </summary>
    [Collection("IoC")]
    public class BankServerPushMapTests
    {
        /// <summary>
        /// Polls the condition every 50 ms, up to 200 times (about ten seconds). It then asserts
        /// the condition once more, so a timeout fails the test instead of falling through. A
        /// condition that is already true returns at once.
        /// </summary>
        private static async Task Until(Func<bool> done)
        {
            for (var i = 0; i < 200 && !done(); i++)
            {
                await Task.Delay(50);
            }
            Assert.True(done());
        }

        [Fact]
        public async Task Push_ATransferIsFetchedListedAndMarkedReadOnTheServer()
        {
            // Disposing at the end of the method stops the server, so each test gets fresh bank
            // data.
            await using var server = await BankServerHost.Start();
            var container = TestApp.Create();
            var auth = container.GetInstance<IAuthService>();
            // Registration must run in this order: the login makes the server create an SMS code,
            // the code confirms it, and the PIN completes it.
            await auth.RegistrationLogin(server.Bank.Customer.Login);
            // `Last()` takes the newest registration, whose code belongs to the login just sent.
            await auth.RegistrationSmsConfirm(server.Bank.State<CsaState>().Registrations.Values.Last().SmsCode);
            await auth.CreatePin("24680");
            // The menu loads the configuration and starts the push client.
            var configurations = container.GetInstance<IAppConfigurations>();
            configurations.LoadConfiguration();
            // The push platforms are only known once the configuration download finishes, so the
            // push client is started only after they appear.
            await Until(() => configurations.GetPushPlatforms().Count > 0);
            var pushService = container.GetInstance<IPushService>();
            pushService.Start();
            // Messages are only delivered to an activated client, so the transfer below waits for
            // this.
            await Until(() => pushService.Activated);

            // Locking the bank object keeps the move from interleaving with other code that locks
            // the same object while it changes balances.
            lock (server.Bank)
            {
                // Moving 1000 from product 1 to product 4 is the event that makes the server queue
                // the push whose text is expected below.
                server.Bank.Move(server.Bank.Product("1"), server.Bank.Product("4"), 1000m, "Перевод между своими счетами", "InternalPayment");
            }
            var list = container.GetInstance<PushListViewModel>();
            ((IActivate)list).Activate();
            // The device's earlier sign-ins (other tests) may have fetched pushes of their own.
            const string text = "Visa Classic 1234: Перевод между своими счетами 1\u00a0000,00 RUB, Сохраняй 1122.";
            await Until(() => list.Items.OfType<PushItemViewModel>().Any(p => p.Text.StartsWith(text)));
            // `Single` also proves the push was listed only once, and a freshly fetched push is
            // still unread.
            Assert.False(list.Items.OfType<PushItemViewModel>().Single(p => p.Text.StartsWith(text)).DbPush.IsRead);
            await Until(() => pushService.UnreadCount > 0);

            // Leaving the list marks it read, here and on the server.
            ((IDeactivate)list).Deactivate(false);
            // A fresh server has exactly one device with exactly one message. That object is
            // captured here so its `Read` flag can be polled as the server updates it.
            var kept = server.Bank.State<PushState>().Devices.Values.Single().Messages.Single();
            await Until(() => kept.Read);
            await Until(() => pushService.UnreadCount == 0);
        }

        [Fact]
        public async Task Push_TheDeviceRegisteredAgain_IsPushedOnce_AndItsEarlierRegistrationNoLongerSignsIn()
        {
            await using var server = await BankServerHost.Start();
            await server.SignedIn();
            // The first registration's `MGuid` is captured before the second sign-in adds another
            // registration for the same device.
            var earlier = server.Bank.State<CsaState>().Registrations.Values.Single().MGuid;
            await server.SignedIn();

            var erib = TestApp.Create().GetInstance<IEribRequestManager>();
            // Signing in with the earlier guid must fail with a non-zero status code, because the
            // newer registration replaced it.
            Assert.NotEqual(0, (await erib.LoginGuidCSA(earlier, "phone", "device", "24680")).Status.Code);
            lock (server.Bank)
            {
                server.Bank.Move(server.Bank.Product("1"), server.Bank.Product("4"), 1000m, "Перевод между своими счетами", "InternalPayment");
            }
            // Two registrations of one device still give a single device entry, so the transfer
            // yields exactly one message.
            Assert.Single(server.Bank.State<PushState>().Devices.Values.Single().Messages);
        }

        [Fact]
        public async Task GeoObjects_AreTheNearestFirst_OfTheKindsChosen()
        {
            await using var server = await BankServerHost.Start();
            var map = TestApp.Create().GetInstance<IMapManager>();
            // A point built from latitude 55.7581 and longitude 37.6231. All map tests query from
            // here.
            var nikolskaya = 55.7581.CreateGeopoint(37.6231);

            // The kinds are flags combined with `|`. `Item1` is the list of pins, nearest first,
            // limited by the last argument.
            var all = (await map.Cashmachines(nikolskaya, ObjType.atm | ObjType.branch | ObjType.ipk, 50)).Item1;
            Assert.Equal(new long[] { 2001, 2005, 1001, 2002 }, all.Take(4).Select(p => p.ObjectsList[0].CompanyId));
            // Inactive objects are still returned, only marked with `IsActive` false.
            Assert.False(all.Single(p => p.ObjectsList[0].CompanyId == 2003).ObjectsList[0].IsActive);

            // Only branches, at most two. `Item2` is the number checked below to lie between 1.0
            // and 1.5.
            var offices = await map.Cashmachines(nikolskaya, ObjType.branch, 2);
            Assert.Equal(new[] { "ул. Тверская, 12", "ул. Мясницкая, 26" }, offices.Item1.Select(p => p.ObjectsList[0].Address));
            Assert.InRange(offices.Item2, 1.0, 1.5);
        }

        [Fact]
        public async Task Office_ItsDetailsShowItsPhoneWithTheTrunkPrefix()
        {
            await using var server = await BankServerHost.Start();
            var map = TestApp.Create().GetInstance<IMapManager>();
            var office = (await map.Cashmachines(55.7581.CreateGeopoint(37.6231), ObjType.branch, 1)).Item1[0];
            // `DetailInfo` is a XAML control, so it must be built and inspected on the UI thread.
            ViewModelTests.OnUiThread(() =>
            {
                var details = new DetailInfo { PushPin = office };
                // `FindName` reaches the named phone button inside the control's template. Its
                // content shows the phone with the trunk prefix and grouping.
                Assert.Equal("8(495) 500-55-50", ((HyperlinkButton)details.FindName("TextPhone")).Content);
                return Task.CompletedTask;
            });
        }

        [Fact]
        public async Task Partners_ListTheCategoriesTheirSubcategoriesAndTheNearestPoints()
        {
            await using var server = await BankServerHost.Start();
            var map = TestApp.Create().GetInstance<IMapManager>();

            Assert.Equal(new[] { "Продукты", "Кафе и рестораны", "Красота и здоровье" }, (await map.GetCategories()).Select(c => c.Name));
            // The subcategories are asked for by the parent category's id, "1" here.
            Assert.Equal(new[] { "Супермаркеты", "Пекарни" }, (await map.GetCategoriesFilter("1")).Select(c => c.Name));

            // Two partners share the nearest point; each office is a pin there.
            var pins = await map.GetPartnerOfficePushPinVM(2, 55.7581, 37.6231);
            // Three pins come back for a count of 2 because pins are made per office, and two
            // partners share the nearest point.
            Assert.Equal(new[] { "Перекресток", "Кофе Хауз", "Хлебная лавка" }, pins.Select(p => p.ObjectsList[0].PartnerName));
        }
    }
}
