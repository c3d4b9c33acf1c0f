namespace Jaltario.MessengerNew
{
    /// <summary>
    /// Состояние аутентификации.
    /// </summary>
    public enum MessengerAuthState
    {
        /// <summary>
        /// None is 0. Normal is the working state, and the others name the step that failed.
        /// </summary>
        None,
        Undefined,
        /// <summary>
        /// Append new states at the end so the existing values keep their numbers.
        /// </summary>
        EribTokenResponseError,
        EribTokenEmpty,
        EribHostEmpty,
        MessengerTokenEmpty,
        MessengerAuthFailed,
        WebSocketProtocolException,
        Normal,
        SocketAlreadyConnect,

        // The names the chat uses; everything below Normal is a failure.
        Authorized = Normal,
        AuthSuccess = Normal,
        Success = Normal,
        SocketConnected = SocketAlreadyConnect,
        AlreadyConnected = SocketAlreadyConnect,
        AuthTokenNotAvailable = EribTokenEmpty,
        MessengerServerAddrNotAvailable = EribHostEmpty,
        ConnectionError = WebSocketProtocolException
    }
}
