/*
 * Fans each strategy call out to every registered per-server strategy, so one object can stand in
 * for several push servers. Each broadcast method loops over all strategies and swallows any
 * exception, so one failing server does not stop the rest from receiving the call. The
 * two-argument GetMessages instead routes to the single strategy keyed by server name, falling
 * back to the broadcast when the name is empty or unknown.
 */
using System.Collections.Generic;
using System.Linq;
using melbeTro.Core;

namespace MelbeTro.WindowsPhone.Core
{
    public class MelbeTroStrategyCollection : IAlritiaMultiserverPushStrategy, IMelbeTroStrategy
    {
        private IReadOnlyDictionary<string, IMelbeTroStrategy> _strategies;

        public MelbeTroStrategyCollection(KeyValuePair<string, IMelbeTroStrategy>[] strategies)
        {
            // ToDictionary throws on duplicate or null keys, so each server key in the array must
            // be distinct; the single-server client registers its one strategy under the
            // empty-string key.
            _strategies = strategies.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }

        public void SetUserHash(string userHash)
        {
            foreach (var strategy in _strategies.Values)
            {
                try
                {
                    strategy.SetUserHash(userHash);
                }
                catch
                {
                }
            }
        }

        public void SetRegistrationId(string registrationId)
        {
            foreach (var strategy in _strategies.Values)
            {
                try
                {
                    strategy.SetRegistrationId(registrationId);
                }
                catch
                {
                }
            }
        }

        public void GetMessages(string sessionKey)
        {
            foreach (var strategy in _strategies.Values)
            {
                try
                {
                    strategy.GetMessages(sessionKey);
                }
                catch
                {
                }
            }
        }

        public void NotifyMessagesRead(string[] readMessageIds)
        {
            foreach (var strategy in _strategies.Values)
            {
                try
                {
                    strategy.NotifyMessagesRead(readMessageIds);
                }
                catch
                {
                }
            }
        }

        public void ResetNewMessageCounter()
        {
            foreach (var strategy in _strategies.Values)
            {
                try
                {
                    strategy.ResetNewMessageCounter();
                }
                catch
                {
                }
            }
        }

        public void SetSubscriptionStatus(bool subscriptionStatus)
        {
            foreach (var strategy in _strategies.Values)
            {
                try
                {
                    strategy.SetSubscriptionStatus(subscriptionStatus);
                }
                catch
                {
                }
            }
        }

        public void GetMessages(string sessionKey, string pushServer)
        {
            // Example: with keys "a" and "b", pushServer "b" calls only b's strategy, while null,
            // "" or "c" reach both. Unlike the broadcast path, the routed call has no try/catch,
            // so its exceptions propagate to the caller.
            if (!string.IsNullOrEmpty(pushServer) && _strategies.ContainsKey(pushServer))
            {
                _strategies[pushServer].GetMessages(sessionKey);
            }
            else
            {
                this.GetMessages(sessionKey);
            }
        }
    }
}
