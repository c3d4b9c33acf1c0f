// Stand-in for the WinRT Windows.Networking.Sockets message web socket (hands on to
// System.Net.WebSockets.ClientWebSocket) and Windows.Web.WebSocketError; plain stand-in for
// Windows.Networking.PushNotifications (a channel with a stable id kept in the local data folder and
// no notification service behind it).
using System;
using System.IO;
using System.Net.WebSockets;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage;
using Windows.Storage.Streams;

namespace Windows.Web
{
    /// <summary>
    /// Maps the HRESULT of a web socket failure to its status.
    /// </summary>
    public static class WebSocketError
    {
        internal const int CannotConnect = unchecked((int)0x80072EFD);
        internal const int ConnectionAborted = unchecked((int)0x80072EFE);
        internal const int ConnectionReset = unchecked((int)0x80072EFF);
        internal const int Timeout = unchecked((int)0x80072EE2);
        internal const int HostNameNotResolved = unchecked((int)0x80072EE7);
        internal const int OperationCanceled = unchecked((int)0x800704C7);

        /// <summary>
        /// Only these six HRESULTs are mapped to a status, and any other value gives Unknown. WinRT
        /// recognizes many more failures, including HTTP status errors.
        /// </summary>
        public static WebErrorStatus GetStatus(int hresult)
        {
            switch (hresult)
            {
                case CannotConnect: return WebErrorStatus.CannotConnect;
                case ConnectionAborted: return WebErrorStatus.ConnectionAborted;
                case ConnectionReset: return WebErrorStatus.ConnectionReset;
                case Timeout: return WebErrorStatus.Timeout;
                case HostNameNotResolved: return WebErrorStatus.HostNameNotResolved;
                case OperationCanceled: return WebErrorStatus.OperationCanceled;
                default: return WebErrorStatus.Unknown;
            }
        }

        /// <summary>
        /// The failure carries its HRESULT itself (no inner exception), as the app reads the HRESULT
        /// of the innermost exception.
        /// </summary>
        internal static Exception Fail(int hresult, string message)
        {
            return new IOException(message) { HResult = hresult };
        }
    }
}

namespace Windows.Networking.Sockets
{
    using global::Windows.Web;

    public enum SocketMessageType
    {
        Binary = 0,
        Utf8 = 1
    }

    public sealed class MessageWebSocketControl
    {
        public SocketMessageType MessageType { get; set; } = SocketMessageType.Binary;

        public uint MaxMessageSize { get; set; } = 4 * 1024 * 1024;
    }

    public sealed class MessageWebSocketMessageReceivedEventArgs
    {
        private readonly byte[] _data;
        private readonly Exception _error;

        internal MessageWebSocketMessageReceivedEventArgs(SocketMessageType type, byte[] data, Exception error)
        {
            MessageType = type;
            _data = data;
            _error = error;
        }

        public SocketMessageType MessageType { get; }

        /// <summary>
        /// The message as a reader; after a connection failure this throws that failure.
        /// </summary>
        public DataReader GetDataReader()
        {
            if (_error != null)
                throw _error;
            var reader = DataReader.FromBuffer(_data.AsBuffer());
            reader.UnicodeEncoding = UnicodeEncoding.Utf8;
            return reader;
        }

        public IInputStream GetDataStream()
        {
            if (_error != null)
                throw _error;
            return new MemoryStream(_data, false).AsInputStream();
        }
    }

    public sealed class WebSocketClosedEventArgs
    {
        internal WebSocketClosedEventArgs(ushort code, string reason)
        {
            Code = code;
            Reason = reason;
        }

        public ushort Code { get; }
        public string Reason { get; }
    }

    /// <summary>
    /// A message web socket: each write to OutputStream goes out as one whole message of the
    /// control's message type, and each message received raises MessageReceived.
    /// </summary>
    public sealed class MessageWebSocket : IDisposable
    {
        private readonly ClientWebSocket _socket = new ClientWebSocket();
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);

        public MessageWebSocket()
        {
            OutputStream = new MessageOutput(this);
        }

        public MessageWebSocketControl Control { get; } = new MessageWebSocketControl();

        public IOutputStream OutputStream { get; }

        public event TypedEventHandler<MessageWebSocket, MessageWebSocketMessageReceivedEventArgs> MessageReceived;

        public event TypedEventHandler<MessageWebSocket, WebSocketClosedEventArgs> Closed;

        public void SetRequestHeader(string headerName, string headerValue)
        {
            _socket.Options.SetRequestHeader(headerName, headerValue);
        }

        public IAsyncAction ConnectAsync(Uri uri)
        {
            return AsyncOps.Action(Connect(uri));
        }

        private async Task Connect(Uri uri)
        {
            try
            {
                await _socket.ConnectAsync(uri, _stop.Token).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Every connect failure is reported here with the CannotConnect HRESULT, so
                // ConnectAsync never reports HostNameNotResolved or Timeout. WinRT reports the
                // specific error instead.
                throw WebSocketError.Fail(WebSocketError.CannotConnect, $"Cannot connect to {uri}: {ex.Message}");
            }
            var receiving = Task.Run(Receive);
        }

        private async Task Receive()
        {
            var chunk = new byte[16 * 1024];
            var message = new MemoryStream();
            try
            {
                while (!_stop.IsCancellationRequested)
                {
                    var result = await _socket.ReceiveAsync(new ArraySegment<byte>(chunk), _stop.Token).ConfigureAwait(false);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        Closed?.Invoke(this, new WebSocketClosedEventArgs((ushort)(result.CloseStatus ?? WebSocketCloseStatus.Empty), result.CloseStatusDescription));
                        return;
                    }
                    message.Write(chunk, 0, result.Count);
                    if (message.Length > Control.MaxMessageSize)
                        throw new IOException("The message is larger than the maximum message size.");
                    if (!result.EndOfMessage)
                        continue;
                    var type = result.MessageType == WebSocketMessageType.Text ? SocketMessageType.Utf8 : SocketMessageType.Binary;
                    var data = message.ToArray();
                    message.SetLength(0);
                    MessageReceived?.Invoke(this, new MessageWebSocketMessageReceivedEventArgs(type, data, null));
                }
            }
            catch (Exception ex)
            {
                if (_stop.IsCancellationRequested)
                    return;
                var error = WebSocketError.Fail(WebSocketError.ConnectionAborted, "The connection was aborted: " + ex.Message);
                MessageReceived?.Invoke(this, new MessageWebSocketMessageReceivedEventArgs(Control.MessageType, new byte[0], error));
            }
        }

        internal async Task<uint> Send(byte[] data)
        {
            if (_socket.State != WebSocketState.Open)
                throw WebSocketError.Fail(WebSocketError.ConnectionAborted, "The connection is not open.");
            await _sendLock.WaitAsync().ConfigureAwait(false);
            try
            {
                var type = Control.MessageType == SocketMessageType.Utf8 ? WebSocketMessageType.Text : WebSocketMessageType.Binary;
                await _socket.SendAsync(new ArraySegment<byte>(data), type, true, _stop.Token).ConfigureAwait(false);
                return (uint)data.Length;
            }
            catch (WebSocketException ex)
            {
                throw WebSocketError.Fail(WebSocketError.ConnectionAborted, "The connection was aborted: " + ex.Message);
            }
            finally
            {
                _sendLock.Release();
            }
        }

        public void Close(ushort code, string reason)
        {
            // Close blocks the caller for up to five seconds while the close frame is sent, where
            // WinRT's Close only starts the close handshake. Dispose then cancels the receive
            // loop, which returns quietly, so Closed is not raised for a local close.
            if (_socket.State == WebSocketState.Open)
            {
                try
                {
                    _socket.CloseOutputAsync((WebSocketCloseStatus)code, reason, CancellationToken.None).Wait(TimeSpan.FromSeconds(5));
                }
                catch (Exception)
                {
                }
            }
            Dispose();
        }

        public void Dispose()
        {
            _stop.Cancel();
            _socket.Dispose();
        }

        private sealed class MessageOutput : IOutputStream
        {
            private readonly MessageWebSocket _owner;

            public MessageOutput(MessageWebSocket owner)
            {
                _owner = owner;
            }

            public IAsyncOperation<uint> WriteAsync(IBuffer buffer)
            {
                return AsyncOps.From(_owner.Send(buffer.ToArray()));
            }

            public IAsyncOperation<bool> FlushAsync()
            {
                return AsyncOps.Result(true);
            }

            public void Dispose()
            {
            }
        }
    }
}

namespace Windows.Networking.PushNotifications
{
    using global::Windows.UI.Notifications;

    public enum PushNotificationType
    {
        Toast = 0,
        Tile = 1,
        Badge = 2,
        Raw = 3,
        TileFlyout = 4
    }

    public sealed class RawNotification
    {
        public RawNotification(string content)
        {
            Content = content;
        }

        public string Content { get; }
    }

    public sealed class PushNotificationReceivedEventArgs
    {
        public PushNotificationReceivedEventArgs(PushNotificationType notificationType, RawNotification rawNotification, ToastNotification toastNotification)
        {
            NotificationType = notificationType;
            RawNotification = rawNotification;
            ToastNotification = toastNotification;
        }

        public PushNotificationType NotificationType { get; }
        public RawNotification RawNotification { get; }
        public ToastNotification ToastNotification { get; }
        public TileNotification TileNotification { get; set; }
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Plain stand-in for the notification channel: its Uri is a stable id for this app install
    /// (kept in the local data folder); no notification service delivers to it here.
    /// </summary>
    public sealed class PushNotificationChannel
    {
        internal PushNotificationChannel(string uri)
        {
            Uri = uri;
            ExpirationTime = DateTimeOffset.Now.AddDays(30);
        }

        public string Uri { get; }

        public DateTimeOffset ExpirationTime { get; }

        public event TypedEventHandler<PushNotificationChannel, PushNotificationReceivedEventArgs> PushNotificationReceived;

        public void Close()
        {
        }
    }

    public static class PushNotificationChannelManager
    {
        public static IAsyncOperation<PushNotificationChannel> CreatePushNotificationChannelForApplicationAsync()
        {
            return AsyncOps.Run(() =>
            {
                var file = Path.Combine(ApplicationData.DataRoot, "push-channel-id");
                string id = null;
                if (File.Exists(file))
                    id = File.ReadAllText(file).Trim();
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString("N");
                    Directory.CreateDirectory(ApplicationData.DataRoot);
                    File.WriteAllText(file, id);
                }
                // The Uri is a urn built from the stored id, not a notification service address as
                // WinRT hands out, so nothing can be posted to it.
                return new PushNotificationChannel("urn:jaltario:push-channel:" + id);
            });
        }
    }
}
