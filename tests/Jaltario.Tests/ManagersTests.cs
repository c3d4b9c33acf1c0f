/*
 * Drives the app's managers and services through their real request managers over in-memory
 * stands, then checks both what the managers return and what they sent. Each ERIB request is
 * answered with a scripted XML reply, chosen by path suffix. Each UFS call takes the next queued
 * object or exception. Every outgoing request is recorded with its path and fields, so a test can
 * assert paging offsets, tokens and session headers as well as parsed results. Collaborators a
 * test does not drive come from Fake, a DispatchProxy that returns defaults unless a handler is
 * given for a member name.
 */
using System.Reflection;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Db;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Managers;
using Jaltario.Common.Models;
using Jaltario.Common.Services;
using Jaltario.Common.Utils;
using Jaltario.Core;
using Jaltario.GeneralGroups;
using Jaltario.Mail;
using Jaltario.Messenger;
using Jaltario.Payments;
using Jaltario.Personalization;
using Jaltario.RequestManagers.Erib;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Requests.Erib;
using Jaltario.Requests.Ufs;
using Jaltario.Stands.Erib;
using Jaltario.Stands.Ufs;
using Jaltario.Workflow;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// The managers' jobs run through the real EribRequestManager / UFS request managers against
    /// stands that answer from XML / objects given by the test (no server).
    /// </summary>
    [Collection("IoC")]
    public class ManagersTests
    {
        /// <summary>
        /// Status block with code 0, spliced into replies the tests expect to be read as
        /// successful; replies carrying code 1 are the failing cases.
        /// </summary>
        private const string Ok = "<status><code>0</code></status>";

        #region Rates

        [Fact]
        public async Task Rates_AreLoadedFromRatesList_AndRemoteCardRatesAreDropped()
        {
            // The card rate comes first: if it were kept, GetRate would find it before the
            // ordinary rate.
            var stand = new XmlEribStand().Answer("/private/rates/list.do",
                "<response>" + Ok + "<rates>" +
                Rate("RUB", "91.00", "USD", "1", "BUY_REMOTE_CARD") +
                Rate("RUB", "92.50", "USD", "1", "BUY_REMOTE") +
                Rate("USD", "1", "RUB", "89.10", "SALE_REMOTE") +
                "</rates></response>");
            // Rates flow from the stand through EribRequestManager into RatesManager, which keeps
            // what it parsed for the synchronous GetRate calls below.
            var ratesManager = new RatesManager(new EribRequestManager(new StandsFactory(stand)));

            var rates = await ratesManager.GetRatesAsync();

            // Three rates were sent but only two remain, because the BUY_REMOTE_CARD entry is
            // dropped.
            Assert.Equal(2, rates.Count);
            // The pair is looked up reversed (From = target currency); sell takes From.Amount.
            Assert.Equal(92.5, ratesManager.GetRate(CurrenciesDictionary.USD, CurrenciesDictionary.RUB, RateDirection.SellRate));
            // Buy side of the same lookup: asking RUB→USD finds the USD→RUB SALE_REMOTE entry, and
            // buy takes To.Amount, 89.10.
            Assert.Equal(89.1, ratesManager.GetRate(CurrenciesDictionary.RUB, CurrenciesDictionary.USD, RateDirection.BuyRate));
            // No EUR rate was loaded, so the lookup falls back to 0 rather than throwing.
            Assert.Equal(0, ratesManager.GetRate(CurrenciesDictionary.EUR, CurrenciesDictionary.RUB, RateDirection.BuyRate));
        }

        [Fact]
        public async Task Rates_FailedReplyKeepsNothingCached_AndTheNextCallAsksAgain()
        {
            // The only answer for this path is never removed from the stand, so every later
            // request for rates gets this same failing reply.
            var stand = new XmlEribStand().Answer("/private/rates/list.do", "<response><status><code>1</code></status></response>");
            var ratesManager = new RatesManager(new EribRequestManager(new StandsFactory(stand)));

            // A non-zero status code yields an empty list to the caller, while the cached value
            // stays null, as the next line shows.
            Assert.Empty(await ratesManager.GetRatesAsync());
            Assert.Null(ratesManager.GetRates());
            Assert.Equal(0, ratesManager.GetRate(CurrenciesDictionary.USD, CurrenciesDictionary.RUB, RateDirection.BuyRate));

            await ratesManager.GetRatesAsync();
            // Two recorded requests show that the failed load cached nothing, so the second
            // GetRatesAsync went back to the stand.
            Assert.Equal(2, stand.Requests.Count);
        }

        /// <summary>
        /// Builds one rate element; amounts stay text so the manager's own parsing turns, for
        /// example, "92.50" into 92.5.
        /// </summary>
        private static string Rate(string from, string fromAmount, string to, string toAmount, string type)
        {
            return $"<rate><from><code>{from}</code><amount>{fromAmount}</amount></from><to><code>{to}</code><amount>{toAmount}</amount></to><currencyRateType>{type}</currencyRateType></rate>";
        }

        #endregion

        #region Products

        [Fact]
        public async Task Products_AreLoaded_BlockedCardsKeptApart_AdditionalCardFollowsItsMainCard()
        {
            // The rates list is answered with no entries so that any rate request made while
            // products load gets a successful empty reply instead of the stand finding no answer.
            var stand = new XmlEribStand()
                .Answer("/private/rates/list.do", "<response>" + Ok + "<rates/></response>")
                .Answer("/private/products/list.do",
                    "<response>" + Ok + "<cards>" +
                    "<card><id>2</id><name>additional</name><state>active</state><type>debit</type><additionalCardType>Client2Client</additionalCardType><mainCardId>1</mainCardId></card>" +
                    "<card><id>3</id><name>blocked</name><state>blocked</state><type>debit</type><additionalCardType>none</additionalCardType></card>" +
                    "<card><id>1</id><name>visa classic</name><state>active</state><type>credit</type><isMain>true</isMain><additionalCardType>none</additionalCardType></card>" +
                    "</cards></response>");
            var eribRequestManager = new EribRequestManager(new StandsFactory(stand));
            // Only the rates and request managers are real here; settings, status messages,
            // configuration and cluster collaborators are Fake defaults.
            IProductsManager productsManager = new ProductsManager(new RatesManager(eribRequestManager), eribRequestManager, Fake.Of<IUserSettings>(),
                Fake.Of<IStatusMessageService>(), Fake.Of<IAppConfigurations>(), Fake.Of<IClusterManager>());

            var products = await productsManager.GetProductsAsync();

            // The product list counts all three cards, the blocked one included.
            Assert.Equal(3, products.Count);
            // Cards arrive as 2, 3, 1; GetCards drops the blocked card 3 and places additional
            // card 2 after its main card 1 (mainCardId 1).
            Assert.Equal(new[] { "1", "2" }, productsManager.GetCards().Select(c => c.Id));
            Assert.True(productsManager.GetCards()[1].IsAdditionalCard);
            // The blocked card is still reachable through GetCardsWithBlocked, so it is kept apart
            // rather than discarded.
            Assert.Equal(3, productsManager.GetCardsWithBlocked().Count);
            // The name arrives as "visa classic" and is read back with its first letter
            // capitalised.
            Assert.Equal("Visa classic", productsManager.GetCards()[0].Name);
            // The products list asks for cards, accounts and metal accounts at once.
            Assert.Equal("cards,accounts,imaccounts", stand.Requests.Single(r => r.Path.EndsWith("products/list.do")).Fields["showProductType"]);
        }

        #endregion

        #region Mail

        [Fact]
        public async Task Mail_InboxListsTheLettersSubjects_AndMarksTheUnreadOne()
        {
            // Two letters are sent: the first has recipientState NEW, the second READ, and that
            // state drives the unread marker checked below.
            var stand = new XmlEribStand().Answer("/private/mail/inbox.do",
                "<response>" + Ok + "<mailList>" +
                "<mail><id>11</id><num>7</num><subject>Card reissue</subject><dateTime>05.03.2024T12:30:00</dateTime><recipientState>NEW</recipientState><state>NEW</state><type>CONSULTATION</type><direction>ADMIN</direction></mail>" +
                "<mail><id>12</id><num>8</num><subject>Your claim</subject><dateTime>01.03.2024T09:00:00</dateTime><recipientState>READ</recipientState><state>NEW</state><type>CLAIM</type><direction>ADMIN</direction></mail>" +
                "</mailList></response>");
            IMailManager mailManager = new MailManager(new EribRequestManager(new StandsFactory(stand)), Fake.Of<IStatusMessageService>());

            var inbox = await mailManager.GetInboxAsync();

            Assert.Equal(new[] { "Card reissue", "Your claim" }, inbox.Select(m => m.Subject));
            // RectVisible is the unread mark as a visibility name: Visible for the NEW letter,
            // Collapsed for the READ one.
            Assert.Equal(new[] { "Visible", "Collapsed" }, inbox.Select(m => m.RectVisible));
            // The reply's time with a T separator and seconds becomes a space-separated value
            // without seconds.
            Assert.Equal("05.03.2024 12:30", inbox[0].DateTimeFull);
            Assert.EndsWith("/private/mail/inbox.do", stand.Requests.Single().Path);
        }

        #endregion

        #region History

        [Fact]
        public async Task History_IsPaged_TheNextPageAsksForTheNextOffset_AndAShortPageEndsPaging()
        {
            // Two answers for the same path: the first is consumed by the first page, and the
            // second, being the last left, serves the next page and any later request.
            var stand = new XmlEribStand()
                .Answer("/private/payments/list.do", Operations(1, 2))
                .Answer("/private/payments/list.do", Operations(3));
            // Page size 2, so the first reply (two operations) is a full page and the second (one
            // operation) is short.
            var appConfigurations = Fake.Of<IAppConfigurations>(("get_HistoryPaginationSize", _ => 2));
            var historyManager = new HistoryManager(new EribRequestManager(new StandsFactory(stand)), Fake.Of<IStatusMessageService>(),
                appConfigurations, new HistoryFilterService(Fake.Of<IUserConfigurations>(), appConfigurations), Fake.Of<IImageManager>());

            var firstPage = await historyManager.GetHistoryAsync(false, false, FilterType.None);
            // The reply lists ids 1, 2 and the page comes back as 2, 1; operation 2 carries the
            // later date in the Operations helper.
            Assert.Equal(new[] { "2", "1" }, firstPage.Select(o => o.Id));
            // A page as long as the page size leaves more to load.
            Assert.True(historyManager.CanLoadMore());

            var nextPage = await historyManager.GetMoreHistoryAsync();
            Assert.Equal(new[] { "3" }, nextPage.Select(o => o.Id));
            // One operation is fewer than the page size of 2, so paging ends.
            Assert.False(historyManager.CanLoadMore());

            // Offsets advance by the page size: 0 for the first page, then 0 + 2 for the next.
            Assert.Equal(new[] { "0", "2" }, stand.Requests.Select(r => r.Fields["paginationOffset"]));
            Assert.All(stand.Requests, r => Assert.Equal("2", r.Fields["paginationSize"]));
        }

        [Fact]
        public async Task History_AReloadReplacesTheCachedOperations()
        {
            var stand = new XmlEribStand().Answer("/private/payments/list.do", Operations(1, 2));
            // Page size 20 makes the two-operation reply a short page; the single answer is reused
            // by every request.
            var appConfigurations = Fake.Of<IAppConfigurations>(("get_HistoryPaginationSize", _ => 20));
            var historyManager = new HistoryManager(new EribRequestManager(new StandsFactory(stand)), Fake.Of<IStatusMessageService>(),
                appConfigurations, new HistoryFilterService(Fake.Of<IUserConfigurations>(), appConfigurations), Fake.Of<IImageManager>());

            await historyManager.GetHistoryAsync(false, false, FilterType.None);
            // Reload flag set: the same two operations are fetched again.
            await historyManager.GetHistoryAsync(true, false, FilterType.None);

            // Still two ids after a load and a reload, so the reload replaced the cached
            // operations instead of appending to them.
            Assert.Equal(new[] { "2", "1" }, (await historyManager.GetHistoryAsync(false, false, FilterType.None)).Select(o => o.Id));
        }

        private static string Operations(params int[] ids)
        {
            // Each operation's day is "0" followed by its id, so ids are expected to be single
            // digits for the date to stay two-digit.
            return "<response>" + Ok + "<operations>" + string.Concat(ids.Select(id =>
                $"<operation><id>{id}</id><state>EXECUTED</state><form>RurPayment</form><date>0{id}.02.2024T10:00:00</date><to>to{id}</to><description>d</description></operation>")) +
                "</operations></response>";
        }

        #endregion

        #region Auth

        [Fact]
        public async Task Login_SendsTheCsaLogin_ThenTradesItsTokenForTheSession_AndCompletes()
        {
            // Two-stage login: the CSA reply is not complete and hands back a host and token; the
            // second stage reports completion.
            var stand = new XmlEribStand()
                .Answer("/CSAMAPI/login.do", "<response>" + Ok + "<loginCompleted>false</loginCompleted><loginData><host>node1.host</host><token>tkn</token></loginData></response>")
                .Answer("/postCSALogin.do", "<response>" + Ok + "<loginCompleted>true</loginCompleted></response>");
            var factory = new StandsFactory(stand);
            var userSettings = Fake.Of<IUserSettings>(("get_MGUID", _ => "mguid-1"));
            // MGUID is the only setting given, so the login request can be checked for it.
            var authService = NewAuthService(factory, userSettings);

            var state = await authService.StartAuth("12345");

            Assert.Equal(AuthState.AuthComplete, state);
            var login = stand.Requests[0];
            Assert.EndsWith("/CSAMAPI/login.do", login.Path);
            Assert.Equal("mguid-1", login.Fields["mGUID"]);
            Assert.Equal("12345", login.Fields["password"]);
            // The second request trades the token from the first reply.
            Assert.Equal("tkn", stand.Requests[1].Fields["token"]);
            // The host from the first reply is installed on the stand through
            // SetAuthenticatedHost.
            Assert.Equal("node1.host", stand.AuthenticatedHost);
        }

        [Fact]
        public async Task Login_WithRegionChoicePending_StopsAtTheRegionState()
        {
            var stand = new XmlEribStand()
                .Answer("/CSAMAPI/login.do", "<response>" + Ok + "<loginCompleted>false</loginCompleted><loginData><host>h</host><token>t</token></loginData></response>")
                .Answer("/postCSALogin.do", "<response>" + Ok + "<chooseRegionStage>true</chooseRegionStage></response>");

            var state = await NewAuthService(new StandsFactory(stand), Fake.Of<IUserSettings>()).StartAuth("12345");

            // StartAuth stops at RegionState, so the region choice pending in the second reply is
            // surfaced to the caller.
            Assert.Equal(AuthState.RegionState, state);
        }

        /// <summary>
        /// Builds AuthService with a real AuthRequestManager and EribRequestManager over the same
        /// factory, so both login stages hit one stand and its Requests list keeps their order;
        /// every other collaborator is a Fake.
        /// </summary>
        private static AuthService NewAuthService(StandsFactory factory, IUserSettings userSettings)
        {
            // Device name and id are given so the login request can be built from non-null values.
            var appInfo = Fake.Of<IAppInfo>(("get_DeviceNameShort", _ => "phone"), ("get_DeviceIdString", _ => "device"));
            return new AuthService(appInfo, Fake.Of<IPushService>(), userSettings, Fake.Of<IClusterManager>(), Fake.Of<IProfileManager>(),
                Fake.Of<ICleaningManager>(), Fake.Of<IMessengerManager>(), Fake.Of<IAppConfigurations>(), Fake.Of<ISecureUserSettings>(),
                new AuthRequestManager(factory), new EribRequestManager(factory), Fake.Of<IUserConfigurations>(), Fake.Of<IStatusMessageService>(),
                Fake.Of<IHintedFieldsDataSource>(), Fake.Of<IGeneralGroupsStatisticsManager>());
        }

        [Fact]
        public void SignOut_KeepsThePostcardPictures_UntilTheSettingsAreReset()
        {
            var deleted = new List<Common.Image.DbImage>();
            // ImageManager gets null for its first dependency. The data source fake returns one
            // postcard cover image from GetAll and records whatever Delete is given. GetAll's
            // handler returns an already-built Task because a non-null handler result is passed
            // through unchanged.
            var images = new Common.Image.ImageManager(null, Fake.Of<IFilesService>(), Fake.Of<Common.Image.IImagesDataSource>(
                ("GetAll", _ => (object)Task.FromResult(new List<Common.Image.DbImage> { new Common.Image.DbImage { Key = ImageUrlHelper.GetPostcardImageKey(PostcardType.cover), LocalPath = "cover" } })),
                ("Delete", args => { deleted.Add((Common.Image.DbImage)args[0]); return (object)null; })));

            // Logging out must leave the postcard picture in place.
            images.Clean(Core.Interfaces.CleaningState.LogOut);
            Assert.Empty(deleted);
            // Only resetting the permanent cache deletes it, and exactly that one image.
            images.Clean(Core.Interfaces.CleaningState.CleanPermanentCache);
            Assert.Single(deleted);
        }

        #endregion

        #region Push and goals

        /// <summary>
        /// A stand that moves login and operations from SMS to push and answers the device's
        /// registration with <paramref name="enableReply"/>, and a push manager over it whose
        /// settings hold the device token.
        /// </summary>
        private static (XmlEribStand Stand, IPushManager PushManager) PushSwitchedOn(string enableReply)
        {
            // The first settings reply reports sms for login and operations. The next two answer
            // the two channel changes; the last of them is never removed, so any further settings
            // request reuses it.
            var stand = new XmlEribStand()
                .Answer("/private/notificationSettings.do", "<response>" + Ok + "<login><code>sms</code></login><operations><code>sms</code></operations></response>")
                .Answer("/private/notificationSettings.do", "<response>" + Ok + "</response>")
                .Answer("/private/notificationSettings.do", "<response>" + Ok + "</response>")
                .Answer("/private/push/enable.do", enableReply);
            // Push was enabled before and a device token exists, so the manager has what it needs
            // to switch channels and register.
            var userSettings = Fake.Of<IUserSettings>(("get_WasPushNotificationsEnabled", _ => true), ("get_PushSecurityToken", _ => "push-token"));
            return (stand, new PushManager(new EribRequestManager(new StandsFactory(stand)), userSettings, Fake.Of<IProfileManager>(),
                Fake.Of<IAppConfigurations>(), Fake.Of<IUserConfigurations>(), Fake.Of<IStatusMessageService>()));
        }

        [Fact]
        public async Task PushIsTurnedOn_LoginAndOperationsMoveToPush_AndTheDeviceTokenIsRegistered()
        {
            var (stand, pushManager) = PushSwitchedOn("<response>" + Ok + "</response>");

            Assert.True(await pushManager.SetupNotificationsChannelToPush());

            // Skips the first request, the settings read, and pairs event with channel for the two
            // changes that follow.
            var choices = stand.Requests.Skip(1).Take(2).Select(r => r.Fields["event"] + "=" + r.Fields["channel"]);
            Assert.Equal(new[] { "login=push", "operations=push" }, choices);
            // The registration comes last and carries the token from user settings.
            Assert.Equal("push-token", stand.Requests.Last().Fields["token"]);
        }

        [Fact]
        public async Task PushIsTurnedOn_TheDeviceTokenRefused_ReportsAFailure()
        {
            var (_, pushManager) = PushSwitchedOn("<response><status><code>1</code></status></response>");

            // The enable reply has status code 1, so the whole setup reports false even though the
            // channel changes succeeded.
            Assert.False(await pushManager.SetupNotificationsChannelToPush());
        }

        [Fact]
        public async Task PushIsNotTouched_WithoutThePushPermissions()
        {
            // A stand with no answers would throw on any request, so an empty Requests list also
            // shows nothing was attempted.
            var stand = new XmlEribStand();
            // Every setting is a Fake default: push never enabled (false) and no token (null).
            IPushManager pushManager = new PushManager(new EribRequestManager(new StandsFactory(stand)), Fake.Of<IUserSettings>(), Fake.Of<IProfileManager>(),
                Fake.Of<IAppConfigurations>(), Fake.Of<IUserConfigurations>(), Fake.Of<IStatusMessageService>());

            // Both calls return false without contacting the stand.
            Assert.False(await pushManager.SetupNotificationsChannelToPush());
            Assert.False(await pushManager.GetNotificationSettings());
            Assert.Empty(stand.Requests);
        }

        [Fact]
        public async Task GoalIsCreated_WithTheAmountAndDateTheServerReads_AndRoublesByDefault()
        {
            // The create reply only carries the new target's id; the test checks the fields the
            // request sent.
            var stand = new XmlEribStand().Answer("/private/finances/targets/create.do", "<response>" + Ok + "<target><id>t1</id></target></response>");
            var targetsManager = new Jaltario.Api.Common.Managers.TargetsManager(Fake.Of<IProductsManager>(), Fake.Of<IImageManager>(),
                new EribRequestManager(new StandsFactory(stand)), Fake.Of<IStatusMessageService>());

            // Amount is given as "1000" and the date as a UTC midnight offset.
            var target = await targetsManager.TargetCreateAsync(TargetType.VACATION, "sea", "", new DateTimeOffset(2025, 7, 1, 0, 0, 0, TimeSpan.Zero), "1000", false);

            Assert.Equal("t1", target.Id);
            var fields = stand.Requests.Single().Fields;
            Assert.Equal("VACATION", fields["type"]);
            // The amount is sent with two decimal places: "1000" becomes "1000.00".
            Assert.Equal("1000.00", fields["amount"]);
            // The date is sent as day.month.year with dots, taken from the offset's calendar date.
            Assert.Equal("01.07.2025", fields["date"]);
            // RUB appears in the currency field.
            Assert.Equal("RUB", fields["currency"]);
        }

        #endregion

        #region Chat

        [Fact]
        public async Task Chat_MessageGoesToTheChatSession_AndIsKeptInTheChatAsSent()
        {
            var ufsStand = new UfsStand();
            // One empty messenger reply is queued, enough for the single send; a second UFS call
            // would find the queue empty.
            ufsStand.Answers.Enqueue(new MessengerEmptyResponse());
            // The messenger request manager gets the UFS stand, a Fake UFS auth service and an app
            // version.
            var messengerRequestManager = new MessengerRequestManager(new UfsStandsFactoryStub(ufsStand), Fake.Of<IUfsAuthService>(), null,
                Fake.Of<IAppInfo>(("get_AppVersion", _ => new Version(1, 0, 0))));
            var userSettings = Fake.Of<IUserSettings>(("get_CurrentChatSessionId", _ => "chat-1"));
            // The chat store is a real ChatMessagesDataSource on a DatabaseManager in a temporary
            // folder, so the sent message is persisted and read back. Everything else is a Fake.
            IMessengerManager messengerManager = new MessengerManager(messengerRequestManager, Fake.Of<Caliburn.Micro.IEventAggregator>(), Fake.Of<IEribRequestManager>(),
                new ChatMessagesDataSource(new DatabaseManager(new PhoneTests.TempFolder())), userSettings, Fake.Of<Jaltario.Core.Interfaces.IMessageDialogService>(),
                Fake.Of<IImageManager>(), Fake.Of<Jaltario.Core.Services.ISessionTimer>(), Fake.Of<IPushService>(), Fake.Of<IMessengerAnalytics>());

            var result = await messengerManager.SendMessage("Hello, bank");

            Assert.Equal(ChatErrorType.Success, result.Error);
            // The empty reply is enough for the message to be marked Processed.
            Assert.Equal(MessageState.Processed, result.SendingEvent.ServerState);
            var post = Assert.Single(ufsStand.Posts);
            // The path is built from the chat session id held in user settings.
            Assert.Equal("/messager/sessions/chat-1/send", post.Path);
            // The posted content is serialised with Newtonsoft's JObject to read its content
            // property without knowing its type.
            Assert.Equal("Hello, bank", (string)Newtonsoft.Json.Linq.JObject.FromObject(post.Content)["content"]);
            // The message is stored locally as the client's own message.
            var stored = Assert.Single(await messengerManager.GetMessages());
            Assert.Equal("Hello, bank", stored.Message);
            Assert.Equal(MessageOwnerType.Client, stored.OwnerType);
        }

        #endregion

        #region UFS session and workflow

        [Fact]
        public async Task UfsSession_IsCreatedFromTheEribToken_OnTheTokenHost_AndReused()
        {
            // The ERIB token reply gives the UFS host with a trailing slash.
            var eribStand = new XmlEribStand().Answer("/private/unifiedClientSession/getToken.do",
                "<response>" + Ok + "<token>ufs-token</token><host>ufs.host/</host></response>");
            var ufsStand = new UfsStand();
            // Only one session reply is queued; a second session post would find the queue empty,
            // so the cached session id is what lets the second call succeed.
            ufsStand.Answers.Enqueue(new UfsContainer<SessionCreate> { Success = true, Body = new SessionCreate { SessionId = "sid-1" } });
            var ufsRequestManager = new UfsRequestManager(new UfsStandsFactoryStub(ufsStand), new EribRequestManager(new StandsFactory(eribStand)), Fake.Of<IAppConfigurations>());
            var authService = new UfsAuthService(ufsRequestManager, Fake.Of<Jaltario.Core.Services.ISessionTimer>());

            // Two calls return the same session id.
            Assert.Equal("sid-1", await authService.GetUfsSessionId());
            Assert.Equal("sid-1", await authService.GetUfsSessionId());

            // The stand host becomes the token host with the https scheme added and the trailing
            // slash dropped.
            Assert.Equal("https://ufs.host", ufsStand.Host);
            // One post to the session path and one ERIB token request show that both the ERIB
            // token and the UFS session were reused on the second call.
            Assert.Single(ufsStand.Posts);
            Assert.Equal("/session", ufsStand.Posts[0].Path);
            Assert.Single(eribStand.Requests);
        }

        [Fact]
        public async Task Workflow_StartsOnTheFlowGate_SendsEventsForItsPid_AndRetriesOnceWithANewSession()
        {
            var ufsStand = new UfsStand();
            var step = new WorkflowStep();
            ufsStand.Answers.Enqueue(new UfsWorkflowResponse { Status = StatusType.Ok, Body = new WorkflowResponse { Pid = "p1", Flow = "pensionTransfer", Step = step } });
            // The second call is refused as unauthorised, which starts the retry with a new
            // session.
            ufsStand.Answers.Enqueue(UfsResponseError.Unauthorized);
            ufsStand.Answers.Enqueue(new UfsWorkflowResponse { Status = StatusType.Done, Body = new WorkflowResponse { Pid = "p1" } });
            // Session ids the fake auth service hands out: GetUfsSessionId peeks at the head, and
            // Reset dequeues it so the next peek sees the following id.
            var sessions = new Queue<string>(new[] { "s1", "s2", "s3" });
            var resets = 0;
            // Reset's handler returns null, so Fake falls back to the default of Reset's declared
            // return type.
            var ufsAuthService = Fake.Of<IUfsAuthService>(("GetUfsSessionId", _ => Task.FromResult(sessions.Peek())), ("Reset", _ => { sessions.Dequeue(); resets++; return null; }));
            var appInfo = Fake.Of<IAppInfo>(("get_AppVersion", _ => new Version(1, 2, 3)));
            // The workflow runs through a real WorkflowRequestManager over the queued UFS stand.
            var service = new WorkflowService(new WorkflowRequestManager(new UfsStandsFactoryStub(ufsStand), ufsAuthService, null, appInfo));

            // Start consumes the OK reply and takes p1 as the flow's pid.
            var started = await service.StartAsync(FlowType.PensionTransfer, new object());
            // The event post meets Unauthorized, the session is reset, and the retry gets Done.
            var next = await service.SendEventAsync("next", new object());

            // An OK status maps to Success and a Done status to EndProcess.
            Assert.Equal(WorkflowResponseType.Success, started.ResponseType);
            Assert.Same(step, started.WorkflowStep);
            Assert.Equal(WorkflowResponseType.EndProcess, next.ResponseType);
            Assert.Equal("https://gate/pensionTransfer?cmd=START&name=pensionTransfer", ufsStand.Posts[0].Path);
            Assert.Equal("https://gate/pensionTransfer?cmd=EVENT&pid=p1&name=next", ufsStand.Posts[1].Path);
            // Trace: start uses s1, the event's first attempt uses s1 and is refused, Reset moves
            // to s2, and the retry sends s2.
            Assert.Equal(new[] { "s1", "s1", "s2" }, ufsStand.Posts.Select(p => p.Headers["UCS_SESSION_ID"]));
            // Exactly one retry, so one reset; s3 is never reached.
            Assert.Equal(1, resets);
        }

        [Fact]
        public async Task Workflow_ErrorReply_IsReturnedWithItsKind()
        {
            var ufsStand = new UfsStand();
            // An Error status with FIELD_VALIDATION_ERROR; the body still names the flow so the
            // result can report it.
            ufsStand.Answers.Enqueue(new UfsWorkflowResponse { Status = StatusType.Error, Error = new UfsError { Code = "FIELD_VALIDATION_ERROR" }, Body = new WorkflowResponse { Flow = "f" } });
            var service = new WorkflowService(new WorkflowRequestManager(new UfsStandsFactoryStub(ufsStand),
                Fake.Of<IUfsAuthService>(("GetUfsSessionId", _ => Task.FromResult("s"))), null, Fake.Of<IAppInfo>(("get_AppVersion", _ => new Version(1, 0, 0)))));

            var result = await service.StartAsync(FlowType.PensionStatement, new object());

            // The error code decides the result kind: FIELD_VALIDATION_ERROR becomes
            // ValidationError.
            Assert.Equal(WorkflowResponseType.ValidationError, result.ResponseType);
            Assert.Equal("FIELD_VALIDATION_ERROR", result.UfsError.Code);
            // The flow name comes from the error reply's body.
            Assert.Equal("f", result.Flow);
        }

        [Fact]
        public async Task Workflow_RollbackErrorReply_IsReturnedWithItsKind()
        {
            var ufsStand = new UfsStand();
            // A successful start gives the flow a pid, so there is a step to roll back from.
            ufsStand.Answers.Enqueue(new UfsWorkflowResponse { Status = StatusType.Ok, Body = new WorkflowResponse { Pid = "p1", Flow = "f", Step = new WorkflowStep() } });
            ufsStand.Answers.Enqueue(new UfsWorkflowResponse { Status = StatusType.Error, Error = new UfsError { Code = "FIELD_VALIDATION_ERROR" } });
            var service = new WorkflowService(new WorkflowRequestManager(new UfsStandsFactoryStub(ufsStand),
                Fake.Of<IUfsAuthService>(("GetUfsSessionId", _ => Task.FromResult("s"))), null, Fake.Of<IAppInfo>(("get_AppVersion", _ => new Version(1, 0, 0)))));

            await service.StartAsync(FlowType.PensionStatement, new object());
            // Rollback meets the error reply and returns it with the same ValidationError kind as
            // a failed start.
            var result = await service.RollbackAsync();

            Assert.Equal(WorkflowResponseType.ValidationError, result.ResponseType);
            Assert.Equal("FIELD_VALIDATION_ERROR", result.UfsError.Code);
        }

        [Fact]
        public async Task Workflow_HandOffFailedThenDoneInTheSameFlow_ShowsTheStepSavedAtStart()
        {
            var ufsStand = new UfsStand();
            // The step saved at start has one screen with one widget and a single completed event;
            // the final result is expected to show this step.
            var step = new WorkflowStep
            {
                Screens = new List<Screen> { new Screen { Widgets = new List<Widget> { new Widget { Title = "СНИЛС" } } } },
                Events = new List<Event> { new Event { Name = "completed", Title = "Готово" } }
            };
            // Hand-off reply with External status; the same instance is queued twice.
            var handOff = new UfsWorkflowResponse { Status = StatusType.External, Body = new WorkflowResponse { Url = "https://bank.example/external" } };
            // Answers are consumed strictly in queue order: the start reply, the hand-off, a
            // thrown error, the hand-off again, then Done.
            ufsStand.Answers.Enqueue(new UfsWorkflowResponse { Status = StatusType.Ok, Body = new WorkflowResponse { Pid = "p1", Flow = "f", Step = step } });
            ufsStand.Answers.Enqueue(handOff);
            // Queued as an exception, so UfsStand throws it instead of answering; its message
            // becomes the failed step's event description.
            ufsStand.Answers.Enqueue(new InvalidOperationException("Сервис недоступен"));
            ufsStand.Answers.Enqueue(handOff);
            ufsStand.Answers.Enqueue(new UfsWorkflowResponse { Status = StatusType.Done, Body = new WorkflowResponse { Flow = "f" } });
            var appInfo = Fake.Of<IAppInfo>(("get_AppVersion", _ => new Version(1, 0, 0)));
            var factory = new UfsStandsFactoryStub(ufsStand);
            // Replaces the static Caliburn.Micro resolver: anything resolved through it during the
            // flow gets this stand factory for IUfsStandsFactory and the app info for any other
            // type. The shared static is why the class sits in the IoC collection, whose tests
            // xUnit does not run in parallel.
            Caliburn.Micro.IoC.GetInstance = (service, key) => service == typeof(IUfsStandsFactory) ? factory : appInfo;
            var service = new WorkflowService(new WorkflowRequestManager(factory, Fake.Of<IUfsAuthService>(("GetUfsSessionId", _ => Task.FromResult("s"))), null, appInfo));

            await service.StartAsync(FlowType.PensionStatement, new object());
            var failed = await service.NextAsync(new object());
            var done = await service.NextAsync(new object());

            // The failed hand-off comes back as a step with one event whose description is the
            // thrown exception's message.
            Assert.Equal("Сервис недоступен", failed.WorkflowStep.Events.Single().Description);
            // Done after the second hand-off shows the step saved at start: its completed event
            // and its one widget.
            Assert.Equal(new[] { "completed" }, done.WorkflowStep.Events.Select(e => e.Name));
            Assert.Equal("СНИЛС", done.WorkflowStep.Screens.Single().Widgets.Single().Title);
        }

        #endregion

        #region Test stands

        /// <summary>
        /// An ERIB stand that answers each path (matched by its end) with the XML given for it, in
        /// the order given, and records every request.
        /// </summary>
        private class XmlEribStand : IEribStand
        {
            /// <summary>
            /// Ordered pairs of path suffix and XML. Several answers may share a path; they are
            /// used in the order added.
            /// </summary>
            private readonly List<KeyValuePair<string, string>> _answers = new List<KeyValuePair<string, string>>();

            /// <summary>
            /// Every request is recorded before its answer is looked up; a null form becomes an
            /// empty dictionary, so field lookups in tests stay valid.
            /// </summary>
            public List<(string Path, Dictionary<string, string> Fields)> Requests { get; } = new List<(string, Dictionary<string, string>)>();

            /// <summary>
            /// Set only by SetAuthenticatedHost, so tests can see which host login chose.
            /// </summary>
            public string AuthenticatedHost { get; private set; }

            /// <summary>
            /// Returns the stand itself so answers can be chained.
            /// </summary>
            public XmlEribStand Answer(string path, string xml)
            {
                _answers.Add(new KeyValuePair<string, string>(path, xml));
                return this;
            }

            public Task<T> SendRequest<T>(string path, Dictionary<string, string> postData = null, Dictionary<string, string> httpHeaders = null)
            {
                Requests.Add((path, postData ?? new Dictionary<string, string>()));
                // The first answer whose path is a suffix of the request path wins; with no match,
                // First throws and the request stays recorded.
                var answer = _answers.First(a => path.EndsWith(a.Key));
                // An answer is removed only while another for the same path remains, so the last
                // one keeps answering every later request for that path.
                if (_answers.Count(a => a.Key == answer.Key) > 1)
                {
                    _answers.Remove(answer);
                }
                // A string result gets the raw XML; any other type is deserialised with
                // XmlUtility.XmlStr2Obj.
                return Task.FromResult(typeof(T) == typeof(string) ? (T)(object)answer.Value : XmlUtility.XmlStr2Obj<T>(answer.Value));
            }

            /// <summary>
            /// Upload overload: the file name and bytes are ignored and the request is answered
            /// like a plain one.
            /// </summary>
            public Task<T> SendRequest<T>(string path, Dictionary<string, string> postData, string filePropertyName, byte[] fileData)
            {
                return SendRequest<T>(path, postData);
            }

            public void Cancel()
            {
            }

            /// <summary>
            /// Returns the host it was given unchanged.
            /// </summary>
            public string SetAuthenticatedHost(string host)
            {
                AuthenticatedHost = host;
                return host;
            }

            public string CsaUrl => "";
            public string EribConfigUrl => "/config.xml";
            public string DepositsConfigurationsUrl => "/deposits.xml";
            public string RecommendedServicesUrl => "/promo.xml";
            public string MFMUrl => "";
            public string DaldaRexPushUrl => "";
            public string CashpointsUrl => "";
            public string PartnersUrl => "";
            public IPrimaryServicePaymentIds PrimaryServicePaymentIds { get; } = new BasePrimaryServicePaymentIds();
            /// <summary>
            /// The stand is its own request sender, so requests made through Request land in the
            /// same Requests list.
            /// </summary>
            public IEribRequest Request => this;
        }

        /// <summary>
        /// Hands out the one stand it was built with, so every request manager built on it shares
        /// that stand's answers and record.
        /// </summary>
        internal sealed class StandsFactory : IEribStandsFactory
        {
            private readonly IEribStand _stand;

            public StandsFactory(IEribStand stand)
            {
                _stand = stand;
            }

            public IEribStand GetCurrentStand()
            {
                return _stand;
            }
        }

        /// <summary>
        /// A UFS stand that answers posts with the queued results, in order (a queued
        /// UfsResponseError is answered as that error, a queued exception is thrown), and records
        /// every post.
        /// </summary>
        private class UfsStand : IUfsStand
        {
            /// <summary>
            /// Queued answers: a UfsResponseError, an exception to throw, or a result object whose
            /// type must match the TOut asked for, or the cast fails.
            /// </summary>
            public Queue<object> Answers { get; } = new Queue<object>();
            /// <summary>
            /// Every post with its content and headers; null headers become an empty dictionary so
            /// header lookups in tests work.
            /// </summary>
            public List<(string Path, object Content, Dictionary<string, string> Headers)> Posts { get; } = new List<(string, object, Dictionary<string, string>)>();

            /// <summary>
            /// Get goes through Post with no content, so it also consumes a queued answer and
            /// appears in Posts; query parameters are dropped.
            /// </summary>
            public Task<UfsResponse<TOut>> Get<TOut>(string path, Dictionary<string, string> parameters = null, Dictionary<string, string> customHeaders = null) where TOut : class
            {
                return Post<TOut>(path, null, customHeaders);
            }

            public Task<UfsResponse<TOut>> Post<TOut>(string path, object content = null, Dictionary<string, string> customHeaders = null) where TOut : class
            {
                Posts.Add((path, content, customHeaders ?? new Dictionary<string, string>()));
                // An empty queue makes Dequeue throw, so a test must queue one answer per expected
                // call.
                var answer = Answers.Dequeue();
                // The exception is thrown from the call itself rather than returned as a faulted
                // task, after the post was already recorded.
                if (answer is Exception exception)
                {
                    throw exception;
                }
                // An error becomes the response's Error; anything else is cast to TOut and placed
                // in Result.
                return Task.FromResult(answer is UfsResponseError
                    ? new UfsResponse<TOut> { Error = (UfsResponseError)answer }
                    : new UfsResponse<TOut> { Result = (TOut)answer });
            }

            public void Cancel()
            {
            }

            /// <summary>
            /// Settable so the UFS request manager can install the host it received.
            /// </summary>
            public string Host { get; set; }
            public string SessionUrl => "/session";
            public string MessagerUrl => "/messager";
            public string GosPensionTransfer => "/gos/transfer";
            public string GosPensionStatement => "/gos/statement";
            public string TelecomUrl => "/telecom";
            public string MobileBankUrl => "/mobilebank";
            /// <summary>
            /// Gate address: a fixed base plus the flow's name from GetFlowName, which the workflow
            /// tests read back in the posted paths.
            /// </summary>
            public string GetWorkflowtGateUrl(FlowType type) => "https://gate/" + type.GetFlowName();
            public IUfsRequest Request => this;
        }

        /// <summary>
        /// Same single-stand factory shape as StandsFactory, for UFS.
        /// </summary>
        private class UfsStandsFactoryStub : IUfsStandsFactory
        {
            private readonly IUfsStand _stand;

            public UfsStandsFactoryStub(IUfsStand stand)
            {
                _stand = stand;
            }

            public IUfsStand GetCurrentStand()
            {
                return _stand;
            }
        }

        /// <summary>
        /// Fakes of the collaborators a manager needs but the job does not exercise: every member
        /// returns its type's default (a completed task for tasks) unless a handler is given by
        /// member name (properties as get_Name).
        /// </summary>
        public class Fake : DispatchProxy
        {
            /// <summary>
            /// Member name to handler. Overloads share a name and therefore a handler, and a
            /// property getter is reached as get_Name.
            /// </summary>
            private Dictionary<string, Func<object[], object>> _handlers = new Dictionary<string, Func<object[], object>>();

            /// <summary>
            /// Creates the proxy and installs the handlers. Duplicate member names make
            /// ToDictionary throw.
            /// </summary>
            public static T Of<T>(params (string Member, Func<object[], object> Handler)[] handlers) where T : class
            {
                var fake = DispatchProxy.Create<T, Fake>();
                ((Fake)(object)fake)._handlers = handlers.ToDictionary(h => h.Member, h => h.Handler);
                return fake;
            }

            /// <summary>
            /// Every interface call arrives here with the called method and its arguments.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                Func<object[], object> handler;
                if (_handlers.TryGetValue(targetMethod.Name, out handler))
                {
                    var result = handler(args);
                    // A handler returning null falls back to the return type's default, which is
                    // how void-like handlers such as Reset and Delete return a completed task.
                    return result ?? Default(targetMethod.ReturnType);
                }
                return Default(targetMethod.ReturnType);
            }

            /// <summary>
            /// Default value for a return type, built so async callers never await a null task.
            /// </summary>
            private static object Default(Type type)
            {
                if (type == typeof(void))
                {
                    return null;
                }
                if (type == typeof(Task))
                {
                    return Task.CompletedTask;
                }
                // For Task<T>, Task.FromResult is built by reflection for T, with default(T) as
                // the result: zero or false for value types and null for references.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                {
                    var resultType = type.GetGenericArguments()[0];
                    return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(resultType)
                        .Invoke(null, new[] { resultType.IsValueType ? Activator.CreateInstance(resultType) : null });
                }
                // Other value types get a zeroed instance; reference types get null.
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
        }

        #endregion
    }
}
