/*
 * Wraps a WinRT MessageWebSocket as a UTF-8 text channel. Activate connects with optional request
 * headers, incoming frames are read as strings and raised through MessageReceived, and SendData
 * serializes objects to JSON and writes them out. The Socket and IsConnected state is shared by
 * all paths, and any receive or send failure tears the socket down through RemoveSocket, raising
 * ConnectionAborted only for certain WebErrorStatus values. Activate must succeed before SendData
 * can send anything, and Deactivate closes the socket with the normal-closure code.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;
using Windows.Web;
using Newtonsoft.Json;
using Jaltario.Core.Extensions;
using Jaltario.Core.Services;
using Jaltario.MessengerNew;
using IWebSocketsService = Jaltario.MessengerNew.IWebSocketsService;

namespace Jaltario.Common
{
    public class WebSocketsService : IWebSocketsService
    {
        /// <summary>
        /// Guards only the check-and-create step of Activate; connecting, sending and receiving run
        /// outside the lock.
        /// </summary>
        private readonly object _socketLoker = new object();
        /// <summary>
        /// WebSocket normal-closure code, passed on every close made by RemoveSocket.
        /// </summary>
        private readonly ushort _closeStatus = 1000;

        private MessageWebSocket Socket { get; set; }

        public bool IsConnected { get; private set; }

        #region IWebSocketsService Members

        public async Task<MessengerAuthState> Activate(Uri systemUri, IDictionary<string, string> headers = null)
        {
            lock (_socketLoker)
            {
                // Only a live flag together with a non-null socket short-circuits; a true flag
                // with a null socket falls through and connects again.
                if (IsConnected && Socket != null)
                {
                    return MessengerAuthState.AlreadyConnected;
                }

                Socket = new MessageWebSocket();
            }

            Socket = new MessageWebSocket();
            Socket.MessageReceived += SocketMessageReceived;
            Socket.Control.MessageType = SocketMessageType.Utf8;

            // Headers are applied before ConnectAsync so that they are sent with the opening
            // handshake.
            if (!headers.IsEmpty())
            {
                foreach (var header in headers)
                {
                    Socket.SetRequestHeader(header.Key, header.Value);
                }
            }

            try
            {
                await Socket.ConnectAsync(Jaltario.Stands.StandHost.Apply(systemUri));
                // The flag turns true only after the handshake completes, so when ConnectAsync
                // throws, the finally block still sees false.
                IsConnected = true;
                return MessengerAuthState.Success;
            }
            catch (Exception ex)
            {
                GetWebsocketErrorStatus(ex);
                return MessengerAuthState.ConnectionError;
            }
            finally
            {
                // On a failed connect this closes and drops the half-opened socket, so a later
                // Activate starts from a null socket.
                if (!IsConnected)
                {
                    RemoveSocket();
                    IsConnected = false;
                }
            }
        }

        public void Deactivate()
        {
            RemoveSocket();
        }

        public event EventHandler<string> MessageReceived;

        public event EventHandler<ConnectionAbortedEventArgs> ConnectionAborted;

        #endregion

        private void SocketMessageReceived(MessageWebSocket sender, MessageWebSocketMessageReceivedEventArgs args)
        {
            try
            {
                var messageReader = args.GetDataReader();

                // UnconsumedBufferLength covers the whole buffered message, so a single ReadString
                // returns it in full.
                var result = messageReader.ReadString(messageReader.UnconsumedBufferLength);

                Log.Debug($"Recive MessengerMessage: {result}");
                OnMessageReceived(result);
            }
            catch (Exception ex)
            {
                // Any read failure drops the socket, but subscribers are told only when the status
                // is ConnectionAborted.
                var status = GetWebsocketErrorStatus(ex);
                RemoveSocket();

                if (status == WebErrorStatus.ConnectionAborted)
                {
                    OnConnectionAborted(new ConnectionAbortedEventArgs());
                }
            }
        }

        private async Task<bool> SendMessage(string message)
        {
            // Returns false without logging or raising events when there is nothing to send on.
            if (!IsConnected || Socket == null)
            {
                return false;
            }

            var result = false;

            try
            {
                Log.Debug($"Send messengerMessage: {message}");
                using (var writer = new DataWriter(Socket.OutputStream))
                {
                    writer.WriteString(message);
                    await writer.StoreAsync();
                    // Detaching before the using block disposes the writer keeps the socket's
                    // OutputStream open for later sends.
                    writer.DetachStream();
                    result = true;
                }
            }
            catch (ObjectDisposedException)
            {
                // A socket disposed underneath the writer is always reported as an abort.
                IsConnected = false;
                RemoveSocket();
                OnConnectionAborted(new ConnectionAbortedEventArgs());
            }
            catch (Exception exception)
            {
                IsConnected = false;
                var status = GetWebsocketErrorStatus(exception);
                RemoveSocket();

                // Unlike the receive path, send failures also report CannotConnect as an abort.
                if (status == WebErrorStatus.ConnectionAborted || status == WebErrorStatus.CannotConnect)
                {
                    OnConnectionAborted(new ConnectionAbortedEventArgs());
                }
            }

            return result;
        }

        private void RemoveSocket()
        {
            // The null-conditional call lets RemoveSocket run repeatedly, for example from
            // Deactivate after a failure has already removed the socket.
            Socket?.Close(_closeStatus, "correct close");
            Socket = null;
            IsConnected = false;
        }

        public async Task<bool> SendData<T>(T message) where T : class
        {
            // The null check runs before the socket check, so a null message throws even while
            // disconnected.
            if (message == null) throw new ArgumentNullException(nameof(message), "Message is null");
            if (Socket == null)
            {
                return false;
            }

            var messageText = JsonConvert.SerializeObject(message);
            return await SendMessage(messageText);
        }

        private WebErrorStatus GetWebsocketErrorStatus(Exception ex)
        {
            // GetBaseException unwraps wrapper exceptions so that the HResult of the innermost
            // error is mapped to a WebErrorStatus.
            var status = WebSocketError.GetStatus(ex.GetBaseException().HResult);

            Log.Error($"Websocket error. Reason: {status:G}");

            return status;
        }

        protected virtual void OnMessageReceived(string e)
        {
            MessageReceived?.Invoke(this, e);
        }

        protected virtual void OnConnectionAborted(ConnectionAbortedEventArgs e)
        {
            ConnectionAborted?.Invoke(this, e);
        }
    }
}
