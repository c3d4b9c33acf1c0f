/*
 * These tests run a `MelbeTroStrategy` over an in-memory `PushServer`, a `Store` for local values,
 * a `TokenBuilder` and an `App` that records saved messages. Registering with an id makes the
 * strategy fetch message pages by sync token until the server says no more remain. It acknowledges
 * each page's ids and keeps the last sync token in the store. A failed acknowledgement stays in
 * `PendingMessagesReceived`, and the next fetch sends it before asking for pages.
 * `PushServer.Calls` logs every request in order, so the asserts check both the data and the exact
 * sequence of calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using melbeTro.Core;
using melbeTro.Core.DefaultImplementations;
using melbeTro.Core.Interfaces;
using Xunit;

namespace Jaltario.Tests
{
    public class PushClientTests
    {
        /// <summary>
        /// Answers like the push server: pages of messages by sync token, and an error for the
        /// acknowledgements listed in FailReceived.
        /// </summary>
        private class PushServer : IHttpRequestSender
        {
            public List<string> Calls { get; } = new List<string>();
            public HashSet<string> FailReceived { get; } = new HashSet<string>();

            /// <summary>
            /// The method name is whatever follows the last '/' of the request URI, for example
            /// "getMessages".
            /// </summary>
            public string Post(IHttpRequest request)
            {
                var method = request.Uri.Substring(request.Uri.LastIndexOf('/') + 1);
                var p = request.Parameters;
                // Every call must carry the token `TokenBuilder` makes from the push address, so
                // this also checks that the registration id "channel-1" was passed on as the push
                // address.
                Assert.Equal("token(channel-1)", p["securityToken"]);
                // `Calls` is checked before the new call is added, so a 22nd request throws; this
                // ends a paging loop that never stops instead of letting it hang.
                if (Calls.Count > 20)
                {
                    throw new InvalidOperationException("paging does not end");
                }

                switch (method)
                {
                    case "getMessages":
                        Calls.Add("get " + p["syncToken"]);
                        // A null sync token means the first page: more pages follow, the next
                        // token is "s1", and the message is "a". Any other token gets the last
                        // page, with "s2" and message "b".
                        return p["syncToken"] == null
                            ? Page(true, "s1", "a")
                            : Page(false, "s2", "b");
                    case "messagesReceived":
                        Calls.Add("received " + p["messageIds"]);
                        // `HashSet.Remove` is true only the first time an id is acknowledged, so
                        // each id in `FailReceived` fails once and succeeds when sent again.
                        return FailReceived.Remove(p["messageIds"])
                            ? "{\"ErrorCode\":\"E1\",\"ErrorDetail\":\"busy\"}"
                            : "{\"Data\":null}";
                    default:
                        throw new InvalidOperationException(method);
                }
            }

            private static string Page(bool more, string next, string id)
            {
                // Builds the response JSON by hand: `Data` holds `NeedYetAnotherRequest`,
                // `NextSyncToken` and a one-message `MessageList`.
                return "{\"Data\":{\"NeedYetAnotherRequest\":" + (more ? "true" : "false") + ",\"NextSyncToken\":\"" + next +
                       "\",\"MessageList\":[{\"messageId\":\"" + id + "\",\"shortMessage\":\"text " + id + "\"}]}}";
            }

            public void Enter()
            {
            }

            public void Exit()
            {
            }
        }

        private class Store : ILocalStorage
        {
            public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();
            public string PushAddress { get; set; }
            public string UserHash { get; set; }
            public string PendingMessagesReceived { get; set; }
            /// <summary>
            /// A missing key reads as null, which is what makes the strategy start from the first
            /// page.
            /// </summary>
            public string GetValue(string key) => Values.TryGetValue(key, out var value) ? value : null;
            public void SetValue(string key, string value) => Values[key] = value;
        }

        private class TokenBuilder : ISecurityTokenBuilder
        {
            private string _pushAddress;
            public ISecurityTokenBuilder Clear() { _pushAddress = null; return this; }
            public ISecurityTokenBuilder PushAddress(string pushAddress) { _pushAddress = pushAddress; return this; }
            public ISecurityTokenBuilder UserHash(string userHash) => this;
            public ISecurityTokenBuilder ProviderUid(string providerUid) => this;
            public ISecurityTokenBuilder AppPackage(string appPackage) => this;
            public ISecurityTokenBuilder GeoCoordinate(GeoCoordinate? geoCoordinate) => this;
            /// <summary>
            /// Only the push address reaches the token, for example "token(channel-1)"; the other
            /// builder inputs are ignored.
            /// </summary>
            public string Build() => "token(" + _pushAddress + ")";
        }

        private class App : IAlritiaStrategySettings, IAlritiaStrategyEventHandler
        {
            public List<string> Saved { get; } = new List<string>();
            public string ProviderUid => "provider";
            public string AppPackage => "package";
            public bool IsLocationEnabled => false;
            /// <summary>
            /// Stores the short text of each message in arrival order and reports success.
            /// </summary>
            public bool OnSave(MelbeTroMessage[] messages) { Saved.AddRange(messages.Select(m => m.ShortMessage)); return true; }
            public void OnSecurityTokenChanged(string token) { }
            public void OnUserHashRequired() { }
        }

        private static MelbeTroStrategy Strategy(PushServer server, Store store, App app)
        {
            // The client posts through `server`, so every request lands in `PushServer.Post`.
            var client = new MelbeTroClient("http://push.test/", server, new JsonDeserializer(), new HttpRequestBuilder("push-client/1.0", "application/x-www-form-urlencoded"), null);
            return new MelbeTroStrategy(client, new TokenBuilder(), store, app, app);
        }

        [Fact]
        public void RegistrationFetchesEveryPageAndAcknowledgesIt()
        {
            var server = new PushServer();
            var store = new Store();
            var app = new App();

            Strategy(server, store, app).SetRegistrationId("channel-1");

            // Both pages' messages are saved in page order.
            Assert.Equal(new[] { "text a", "text b" }, app.Saved);
            // "get " comes from concatenating a null sync token; each page is acknowledged before
            // the next one is fetched.
            Assert.Equal(new[] { "get ", "received a", "get s1", "received b" }, server.Calls);
            // The store holds exactly one value, the last sync token "s2".
            Assert.Equal("s2", store.Values.Single().Value);
            // With every acknowledgement accepted, nothing remains pending and the value is the
            // empty string, not null.
            Assert.Equal(string.Empty, store.PendingMessagesReceived);
        }

        [Fact]
        public void FailedAcknowledgementStaysPendingAndIsSentFirstNextTime()
        {
            var server = new PushServer();
            server.FailReceived.Add("a");
            var store = new Store();
            var app = new App();
            var strategy = Strategy(server, store, app);

            strategy.SetRegistrationId("channel-1");

            // After the acknowledgement of "a" fails, paging stops: there is no "get s1".
            Assert.Equal(new[] { "get ", "received a" }, server.Calls);
            // The failed id is kept as pending.
            Assert.Equal("a", store.PendingMessagesReceived);

            server.Calls.Clear();
            // Clearing the stored values drops the sync token, so the next fetch starts again from
            // the first page.
            store.Values.Clear();
            strategy.GetMessages(null);

            // The pending "a" is sent first. The fetch then starts from a null token, gets "a"
            // again and acknowledges it, then goes on to "s1" and "b".
            Assert.Equal(new[] { "get ", "received a", "received a", "get s1", "received b" }, server.Calls);
            Assert.Equal(string.Empty, store.PendingMessagesReceived);
        }
    }
}
