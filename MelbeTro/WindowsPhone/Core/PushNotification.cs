/*
 * Carries a received push's session key, originating server and payload, plus display flags the
 * app may set.
 */
using System.Collections.Generic;

namespace MelbeTro.WindowsPhone.Core
{
    public class PushNotification
    {
        /// <summary>
        /// Read by PushClientBase to pick the session key and server for the follow-up fetch.
        /// </summary>
        protected internal string SessionKey { get; set; }
        protected internal string PushServer { get; set; }

        public PushNotification(string sessionKey = null, string pushServer = null, Dictionary<string, string> payload = null)
        {
            this.SessionKey = sessionKey;
            this.PushServer = pushServer;
            this.Payload = payload;
        }

        public Dictionary<string, string> Payload { get; private set; }

        public bool SuppressPopup { get; set; }
        public bool RemoveFromActionCenter { get; set; }
    }
}
