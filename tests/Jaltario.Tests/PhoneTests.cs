using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Jaltario.Common;
using Jaltario.Common.Configuration;
using Jaltario.Common.Db;
using Jaltario.Common.Interfaces;
using Jaltario.Common.Tutorial;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;
using Jaltario.GeneralGroups;
using Jaltario.Messenger;
using Jaltario.Requests.Erib.Demo;
using Jaltario.Requests.Erib.Exceptions;
using Jaltario.Stands;
using Jaltario.Stands.Erib;
using Jaltario.TemplatePayment;
using Xunit;

namespace Jaltario.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so the static IoC.GetInstance and
    /// PlatformDispatcher that DemoStand sets are not replaced in the middle of another test in
    /// this collection.
    /// </summary>
    [Collection("IoC")]
    public class PhoneTests
    {
        /// <summary>
        /// Demo service whose mode is only the IsDemo flag: StartDemoMode sets it and completes at
        /// once, EndDemoMode clears it, and the checks do nothing.
        /// </summary>
        private class Demo : IDemoService
        {
            public bool IsDemo { get; set; }
            public void EndDemoMode() { IsDemo = false; }
            public void CheckDemoMode() { }
            public void ShowDemoModeBlockMessage() { }
            public Task StartDemoMode(CancellationToken cancellation) { IsDemo = true; return Task.CompletedTask; }
        }

        /// <summary>
        /// Always reports thread access, so code that asks the dispatcher treats the current thread
        /// as the UI thread.
        /// </summary>
        private class UiThread : IPlatformDispatcher
        {
            public bool HasThreadAccess => true;
        }

        /// <summary>
        /// The local folder of the app, pointed at a temporary directory.
        /// </summary>
        internal class TempFolder : IFilesService
        {
            /// <summary>
            /// A new GUID for each instance gives every test its own directory, which the
            /// constructor creates. Only GetLocalFolderPath works; every file operation throws
            /// NotSupportedException.
            /// </summary>
            public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "phone-tests-" + Guid.NewGuid().ToString("N"));

            public TempFolder() { Directory.CreateDirectory(Path); }
            public string GetLocalFolderPath() => Path;
            public Task<string> SaveFileAsync(byte[] bytes, string path) => throw new NotSupportedException();
            public Task<string> SaveFileAsync(string text, string path) => throw new NotSupportedException();
            public Task DeleteFileAsync(string path) => throw new NotSupportedException();
            public Task<string> ReadTextFileAsync(string path) => throw new NotSupportedException();
        }

        /// <summary>
        /// Runs what async void methods post and keeps their failures; Idle once the last of them has ended.
        /// </summary>
        private class AsyncVoidContext : SynchronizationContext
        {
            /// <summary>
            /// Counts async void operations and queued callbacks that are still running. It is
            /// changed only through Interlocked, because pool threads update it at the same time.
            /// </summary>
            private int _running;
            public readonly List<Exception> Errors = new List<Exception>();
            public bool Idle => Volatile.Read(ref _running) == 0;
            public override void OperationStarted() => Interlocked.Increment(ref _running);
            public override void OperationCompleted() => Interlocked.Decrement(ref _running);

            public override void Post(SendOrPostCallback callback, object state)
            {
                // The callback is counted before it is queued, so Idle cannot become true between
                // the post and the moment the callback starts.
                Interlocked.Increment(ref _running);
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    // With this context installed on the pool thread, the callback's own awaits
                    // post back here, so their continuations are counted too.
                    SetSynchronizationContext(this);
                    // An async void method rethrows its exception through Post, so the exception
                    // lands here and is stored under a lock. The finally releases the count
                    // whether or not the callback threw.
                    try { callback(state); }
                    catch (Exception ex) { lock (Errors) Errors.Add(ex); }
                    finally { Interlocked.Decrement(ref _running); }
                });
            }
        }

        /// <summary>
        /// Secure settings as the app keeps them, with the protected read and write opened for the test.
        /// </summary>
        private class SecureProbe : SecureUserSettings
        {
            /// <summary>
            /// Wraps the real secure settings over a new StorageSettingsServiceFabric. The test
            /// later reads raw values through another new fabric and expects the same store.
            /// </summary>
            public SecureProbe(IDemoService demo) : base(demo, new StorageSettingsServiceFabric()) { }
            public T Read<T>(string key, T defaultValue) => Get(key, defaultValue);
            public void Write(string key, object value) => Set(key, value);
        }

        /// <summary>
        /// Must run before the factory. Any IoC request other than IUnAuthTimerManager throws with
        /// the service's name, so an unexpected dependency fails the test.
        /// </summary>
        private static IEribStand DemoStand()
        {
            PlatformDispatcher.Configure(new UiThread());
            IoC.GetInstance = (service, key) =>
                service == typeof(IUnAuthTimerManager) ? new UnAuthTimerManager(new SessionTimer()) : throw new InvalidOperationException(service.Name);
            var factory = new EribStandsFactory(new Demo { IsDemo = true }, null, new EventAggregator());
            return factory.GetCurrentStand();
        }

        [Fact]
        public async Task DemoStandAnswersScriptedPathsAndRefusesOthers()
        {
            var stand = DemoStand();
            Assert.IsType<DemoEribStand>(stand);

            // The avatar script answers a delete with an empty successful reply.
            var reply = await stand.SendRequest<string>("private/profile/avatar.do",
                new Dictionary<string, string> { { "operation", "delete" } }, null);
            Assert.Contains("status", reply);

            // Paging past the fourth history page answers an empty string.
            var history = await stand.SendRequest<string>("/private/payments/list.do",
                new Dictionary<string, string> { { "paginationSize", "20" }, { "paginationOffset", "80" } }, null);
            // An offset of 80 at size 20 is the fifth page, because offsets 0, 20, 40 and 60 start
            // the four pages before it.
            Assert.Equal(string.Empty, history);

            // A non-numeric size and a path with no script are both refused with
            // DemoAccessDeniedException, not with an empty reply.
            await Assert.ThrowsAsync<DemoAccessDeniedException>(() =>
                stand.SendRequest<string>("/private/payments/list.do", new Dictionary<string, string> { { "paginationSize", "x" }, { "paginationOffset", "0" } }, null));
            await Assert.ThrowsAsync<DemoAccessDeniedException>(() =>
                stand.SendRequest<string>("/private/unknown.do", null, null));
        }

        [Fact]
        public void UrlMapperPrefersTheEntryWhoseFieldsMatch()
        {
            var mapper = new DemoUrlMapper();
            mapper.Add("/private/cards/info.do", "general.xml");
            mapper.Add("/private/cards/info.do", new Dictionary<string, string> { { "id", "1" } }, "card1.xml");
            mapper.Add("/private/cards/info.do", new Dictionary<string, string> { { "id", "2" }, { "kind", "x" } }, "card2.xml");

            string path;
            // The lookup path has a /mobile9 prefix, yet it still finds entries registered without
            // it. The request with id 1 meets card1's only condition in full.
            Assert.True(mapper.TryGetPath("/mobile9/private/cards/info.do", new Dictionary<string, string> { { "id", "1" } }, out path));
            Assert.Equal("card1.xml", path);

            // A partial match of a conditional entry falls back to the general one.
            Assert.True(mapper.TryGetPath("/mobile9/private/cards/info.do", new Dictionary<string, string> { { "id", "2" } }, out path));
            Assert.Equal("general.xml", path);

            Assert.True(mapper.TryGetPath("/mobile9/private/cards/info.do", null, out path));
            Assert.Equal("general.xml", path);

            Assert.False(mapper.TryGetPath("/mobile9/private/accounts/info.do", null, out path));
        }

        [Fact]
        public void SecureSettingsRoundTripUnderTheirKeyAndFallBackUnderAnother()
        {
            // A unique key keeps values that earlier runs left in the shared secure store out of
            // these reads.
            var key = "phone-test-" + Guid.NewGuid().ToString("N");
            var settings = new SecureProbe(new Demo());
            settings.SetEncryptKey("1234");
            settings.Write(key, "secret value");

            Assert.Equal("secret value", settings.Read(key, "default"));
            // The stored text is the AES cipher, not the JSON.
            Assert.DoesNotContain("secret", new StorageSettingsServiceFabric().GetStorageSettingsService(StorageSettingsType.Secure).Get(key));

            // A second instance with a different key cannot read the value and returns the
            // supplied default instead of failing.
            var other = new SecureProbe(new Demo());
            other.SetEncryptKey("4321");
            Assert.Equal("default", other.Read(key, "default"));
        }

        [Fact]
        public async Task DataSourcesWriteAndReadRowsInTheDatabaseFile()
        {
            var folder = new TempFolder();
            var database = new DatabaseManager(folder);

            var counters = new TemplateUsageCounterDataSource(database);
            Assert.Equal(0, await counters.CurrentValue("t1"));
            await counters.Increment("t1");
            await counters.Increment("t1");
            await counters.Increment("t2");
            Assert.Equal(2, await counters.CurrentValue("t1"));
            Assert.Equal(1, await counters.CurrentValue("t2"));

            // Saving reports each stored row; saving the same id again replaces the row.
            var tutorials = new TutorialDataSource(database);
            var info = new TutorialViewedInfo("menu", false, new Version(1, 2, 3, 4), new DateTime(2020, 1, 2), TutorialViewedStatus.Showed);
            Assert.Equal(1, await tutorials.InsertOrReplaceInfosAsync(new[] { info }));
            // Returning 1 again counts the replaced row. Assert.Single then confirms that no
            // second row was added.
            Assert.Equal(1, await tutorials.InsertOrReplaceInfosAsync(new[] { info }));
            var stored = Assert.Single(await tutorials.GetInfosAsync());
            Assert.Equal("menu", stored.Id);
            // All four parts of the version survive the round trip through the database.
            Assert.Equal(new Version(1, 2, 3, 4), stored.AppVersion);

            // The database file lies in the folder given by GetLocalFolderPath, under the fixed
            // name DATABASENAME.db.
            Assert.True(File.Exists(Path.Combine(folder.Path, "DATABASENAME.db")));
        }

        [Fact]
        public async Task StatisticsKeepAUseCountedAfterTheyWereRead()
        {
            var statistics = new StatisticsDataSource(new DatabaseManager(new TempFolder()));
            await statistics.Increment("card", "Click");
            // A first use of an item scores 20.
            Assert.Equal(20, Assert.Single(await statistics.GetAllActions()).Value);

            // A use after the scores were read, then the decrement of the next start.
            await statistics.Increment("card", "Click");
            await statistics.Increment("deposit", "Click");
            await statistics.DecrementAll(5);

            var actions = await statistics.GetAllActions();
            // deposit, used once, ends at 20 − 5 = 15; card, used twice, is expected at 25.
            Assert.Equal(25, actions.Single(a => a.ItemId == "card").Value);
            Assert.Equal(15, actions.Single(a => a.ItemId == "deposit").Value);
        }

        [Fact]
        public async Task LogoutCleanDropsTablesWhileAnotherDataSourceReads()
        {
            var database = new DatabaseManager(new TempFolder());
            var statistics = new StatisticsDataSource(database);
            var messages = new ChatMessagesDataSource(database);
            await statistics.Increment("card", "Click");
            // With 5000 messages, each full read walks a large table while the drops run.
            await messages.InsertMessages(Enumerable.Range(0, 5000).Select(i => new ChatEvent { Message = "m" + i }));

            // Logout cleans every part at once, so the drops meet reads of the same database.
            var context = new AsyncVoidContext();
            var done = false;
            // Reads in a loop on the thread pool until done is set. Any failure in a read is
            // rethrown when reading is awaited.
            var reading = Task.Run(async () => { while (!Volatile.Read(ref done)) await messages.GetAllMessages(); });
            await Task.Delay(50);
            var previous = SynchronizationContext.Current;
            // Installed only around the synchronous Clean call. Any async void method that Clean
            // starts reports OperationStarted to this context at once, so Idle stays false until
            // that work and its continuations finish.
            SynchronizationContext.SetSynchronizationContext(context);
            database.Clean(CleaningState.Logout);
            SynchronizationContext.SetSynchronizationContext(previous);
            while (!context.Idle)
            {
                await Task.Delay(10);
            }
            // The reader stops only after the clean has fully finished, so reads overlapped the
            // whole cleanup.
            Volatile.Write(ref done, true);
            await reading;

            Assert.Empty(context.Errors);
            Assert.Empty(await statistics.GetAllActions());
            // Logout dropped the statistics rows, yet all the chat messages are still there.
            Assert.Equal(5000, (await messages.GetAllMessages()).Count);
        }
    }
}
