namespace Jaltario.Messenger
{ 
    public enum ChatErrorType
    {
        /// <summary>
        /// None is 0. Each later member's value plus 999 gives the documented code, so Closed = 1
        /// corresponds to 1000 and InternalError = 15 to 1014.
        /// </summary>
        None,
        /// <summary>
        /// Inserting a member breaks the mapping to the documented codes.
        /// </summary>
        Closed,                        // 1000: The chat has been closed, the client can't write more messages 
        Miss,                          // 1001: The mandatory parameter is abscent 
        NotFound,                      // 1002: The chat is not found 
        LanguageInvalid,               // 1003: Invalid language ID 
        LanguageMiss,                  // 1004: Missing language ID 
        ChannelInvalid,                // 1005: Invalid channel ID 
        ChannelMiss,                   // 1006: Missing channel ID 
        DeviceInvalid,                 // 1007: Invalid device ID 
        DeviceMiss,                    // 1008: Missing device ID 
        ClientTypeInvalid,             // 1009: Invalid client type 
        ClientTypeMiss,                // 1010: Missing client type 
        RegisterCaptchaMiss,           // 1011: Missing captcha 
        RegisterCaptchaInvalid,        // 1012: Invalid captcha 
        RegisterChatSessionError,      // 1013: Error starting a chat session 
        InternalError,                 // 1014: Internal server error 
        /// <summary>
        /// Unknown covers codes that are not listed above.
        /// </summary>
        Unknown,                        // Undocumented error !
        /// <summary>
        /// Values the callers name that the list above lacks.
        /// </summary>
        SendingTimeout,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Success = None,
        SessionExpired = Closed,
        SessionFailed = NotFound,
        RegistrationFailed = RegisterChatSessionError
    }
}
