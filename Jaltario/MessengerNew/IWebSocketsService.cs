/*
 * A web socket connection: Activate connects to a URI with optional headers and returns a
 * MessengerAuthState, SendData sends an object, and incoming text and aborted connections arrive
 * as events.
 */
using System;

namespace Jaltario.MessengerNew
{
    public interface IWebSocketsService
    {
        void Deactivate();

        System.Threading.Tasks.Task<MessengerAuthState> Activate(Uri systemUri, System.Collections.Generic.IDictionary<string, string> headers = null);

        System.Threading.Tasks.Task<bool> SendData<T>(T message) where T : class;

        bool IsConnected { get; }

        event EventHandler<string> MessageReceived;

        event EventHandler<ConnectionAbortedEventArgs> ConnectionAborted;
    }
}
