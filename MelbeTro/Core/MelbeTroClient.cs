/*
 * Client for the push server. Each call goes through SendRequest, which builds a request from the
 * trimmed server URI plus a method path and posts it through the injected sender. It logs the
 * request with the security token masked, along with the raw response. ParseResponse then unwraps
 * the JSON envelope. Enter and Exit delegate to the sender so a caller can bracket several
 * requests. PushServerUriHash gives MelbeTroStrategy a per-server storage key for its sync token.
 */
using System;
using System.Collections.Generic;
using melbeTro.Core.Helpers;
using melbeTro.Core.Interfaces;
using Newtonsoft.Json;

namespace melbeTro.Core
{
    public class MelbeTroClient : IMelbeTroClient
    {
        private string _pushServerUri;
        private IHttpRequestSender _httpRequestSender;
        private IJsonDeserializer _jsonDeserializer;
        private IHttpRequestBuilder _httpRequestBuilder;
        private ILogger _logger;
        /// <summary>
        /// Cache for PushServerUriHash, filled on first read.
        /// </summary>
        private string _pushServerUriHash;

        public string PushServerUriHash
        {
            get
            {
                // Storage key for the sync token, built lazily from the trimmed server URI so each
                // server keeps its own token. The URI itself, not its string.GetHashCode, which
                // differs from one process to the next and lost the token at each start.
                return _pushServerUriHash ?? (_pushServerUriHash = "syncToken_" + _pushServerUri);
            }
        }

        public MelbeTroClient(string pushServerUri, IHttpRequestSender httpRequestSender, IJsonDeserializer jsonDeserializer, IHttpRequestBuilder httpRequestBuilder, ILogger logger)
        {
            _logger = logger;
            _httpRequestBuilder = httpRequestBuilder;
            _jsonDeserializer = jsonDeserializer;
            _httpRequestSender = httpRequestSender;
            // Trailing '/' and '\' are removed because every method path starts with '/'. A base
            // URI ending in "/" plus "/service/update" would otherwise produce a double slash.
            _pushServerUri = pushServerUri.TrimEnd('/', '\\');

        }

        public GetMessagesServerResponse GetMessages(string securityToken, string syncToken, string sessionKey)
        {
            // All three parameters are sent even when null, so the builder receives null values
            // for a missing sync token or session key.
            var responseJson = SendRequest(ServerMethods.GetMessages, new Dictionary<string, string>()
            {
                {"securityToken", securityToken},
                {"syncToken", syncToken },
                {"sessionKey", sessionKey }

            });
            return ParseResponse<GetMessagesServerResponse>(responseJson, null);
        }

        public GetMessagesServerResponse UpdateSecurityToken(string securityToken)
        {
            var responseJson = SendRequest(ServerMethods.SecurityTokenUpdate, new Dictionary<string, string>()
            {
                {"securityToken", securityToken}
            });
            return ParseResponse<GetMessagesServerResponse>(responseJson, null);
        }

        public void NotifyMessagesReceived(string securityToken, string[] messageIds)
        {
            // A null or empty array sends nothing; otherwise ids are joined with ';', e.g.
            // ["a","b"] becomes "a;b".
            if (messageIds == null || messageIds.Length == 0) return;

            var messageIdsCsv = string.Join(";", messageIds);
            NotifyMessagesReceived(securityToken, messageIdsCsv);
        }

        public void NotifyMessagesReceived(string securityToken, string csvMessageIds)
        {
            // An empty id list sends nothing. This overload also flushes ids stored as a single
            // string.
            if (string.IsNullOrEmpty(csvMessageIds)) return;

            var responseJson = SendRequest(ServerMethods.MessagesReceived, new Dictionary<string, string>()
            {
                {"securityToken", securityToken },
                {"messageIds", csvMessageIds }
            });
            // The payload is ignored; parsing is done only so a server error code raises
            // MelbeTroClientException.
            ParseResponse<string>(responseJson, null);
        }

        public void NotifyMessagesRead(string securityToken, string[] messageIds)
        {
            if (messageIds == null || messageIds.Length == 0) return;
            var messageIdsString = string.Join(";", messageIds);
            // An array of only empty strings, such as [""], joins to "" and is sent as a null
            // value.
            if (string.IsNullOrEmpty(messageIdsString)) messageIdsString = null;


            var responseJson = SendRequest(ServerMethods.MessagesRead, new Dictionary<string, string>()
            {
                {"securityToken", securityToken },
                {"messageIds", messageIdsString }
            });
            ParseResponse<string>(responseJson, null);
        }


        public void SetSubscriptionStatus(string securityToken, bool enabled)
        {
            var responseJson = SendRequest(ServerMethods.Subscription, new Dictionary<string, string>()
            {
                {"securityToken", securityToken },
                {"enabled", enabled+""}
            });
            ParseResponse<string>(responseJson, null);
        }

        public void ResetNewMessageCounter(string securityToken)
        {
            var responseJson = SendRequest(ServerMethods.ResetNewMessageCounter, new Dictionary<string, string>()
            {
                {"securityToken", securityToken}
            });
            ParseResponse<string>(responseJson, null);
        }

        /// <summary>
        /// Enter and Exit are passed straight to the sender; MelbeTroStrategy.GetMessages pairs
        /// them in try/finally around a whole paging loop.
        /// </summary>
        public void Enter()
        {
            _httpRequestSender.Enter();
        }

        public void Exit()
        {
            _httpRequestSender.Exit();
        }


        /// <summary>
        /// Throws MelbeTroClientException whenever ErrorCode is non-empty, even if Data is present;
        /// otherwise returns Data, which may be default(T).
        /// </summary>
        private T ParseResponse<T>(string response, T anonymous)
        {
            // The envelope type is built from T, so Data is read as GetMessagesServerResponse or
            // string depending on the caller.
            var deserializedResponse = _jsonDeserializer.DeserializeObject<JsonServerResponse<T>>(response);

            if (!string.IsNullOrEmpty(deserializedResponse.ErrorCode))
            {
                throw new MelbeTroClientException(deserializedResponse.ErrorCode, deserializedResponse.ErrorDetail);
            }

            return deserializedResponse.Data;
        }

        /// <summary>
        /// Public and returns the raw JSON body; callers that need the error check go through
        /// ParseResponse.
        /// </summary>
        public string SendRequest(string serverMethod, Dictionary<string, string> parameters = null)
        {
            var loggerTag = LoggingTags.Default;

            // Message fetches use the persistent log tag; every other method uses the default one.
            if (serverMethod == ServerMethods.GetMessages)
            {
                loggerTag = LoggingTags.Persistent;
            }

            // The copy is masked, not the original, so the real token still reaches the request
            // builder and only the log shows "***".
            var logParameters = parameters != null ? new Dictionary<string, string>(parameters) : null;
            if (logParameters != null && logParameters.ContainsKey("securityToken"))
                logParameters["securityToken"] = "***";

            // Null parameters are logged as "null" and an empty dictionary as "empty".
            _logger?.Debug(string.Format("Request: {0}{1}, Params: {2}", _pushServerUri, serverMethod.ToLog(), logParameters.ToLog()), loggerTag);
            var request = _httpRequestBuilder.BuildRequest(_pushServerUri + serverMethod, parameters);


            // The builder is required to add a User-Agent header. Without one this throws before
            // anything is posted.
            if (!request.Headers.ContainsKey("User-Agent")) {
                throw new InvalidOperationException("RequestBuilder implementation should return User-Agent header within builded request.");
            }

            var json = _httpRequestSender.Post(request);
            _logger?.Debug("Response: " + json, loggerTag);

            return json;
        }

        /// <summary>
        /// Paths appended to the trimmed server URI. SendRequest matches GetMessages by string
        /// value to choose the log tag.
        /// </summary>
        private static class ServerMethods
        {
            public static string GetMessages = "/service/getMessages";
            public static string MessagesReceived = "/service/messagesReceived";
            public static string Subscription = "/service/subscription";
            public static string MessagesRead = "/service/messagesRead";
            public static string SecurityTokenUpdate = "/service/update";
            public static string ResetNewMessageCounter = "/service/resetNewMessageCounter";
        }

        /// <summary>
        /// One page of a message fetch. MelbeTroStrategy repeats the request while
        /// NeedYetAnotherRequest is true and stores each non-empty NextSyncToken.
        /// </summary>
        public class GetMessagesServerResponse
        {
            public bool NeedYetAnotherRequest { get; set; }
            public bool NeedSessionKey { get; set; }
            public string NextSyncToken { get; set; }
            public MelbeTroMessage[] MessageList { get; set; }
            public bool SecuredMessagesAvailable { get; set; }
        }

        /// <summary>
        /// Envelope of every server reply: an error code and detail, or the Data payload.
        /// </summary>
        private class JsonServerResponse<T>
        {
            public string ErrorCode { get; set; }
            public T Data { get; set; }
            public string ErrorDetail { get; set; }
        }
    }
}
