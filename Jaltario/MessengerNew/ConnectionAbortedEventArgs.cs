using System;

namespace Jaltario.MessengerNew
{
    /// <summary>
    /// The chat socket was closed by the network or the server.
    /// </summary>
    public class ConnectionAbortedEventArgs : EventArgs
    {
    }
}
