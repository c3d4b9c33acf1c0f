/*
 * Sends analytics to Yandex AppMetrica: errors, exceptions and named events, each optionally
 * carrying string parameters. Apart from SendFreeSpaceEvent, every send first checks the user's
 * AnalyticsIsEnabled setting at send time and swallows any failure. Parameters are collected in
 * Event builders, which add to their own dictionary and are sent through the manager's
 * InnerSendEvent. EventWithTimeSpent adds the seconds elapsed since it was created as a TimeSpent
 * parameter when it is sent. AppMetrica is activated once in the static constructor, before the
 * first instance or static member is used.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Jaltario.Common.Configuration;
using Yandex.Metrica;

namespace Jaltario.Common
{
    public class AnalyticsManager : IAnalyticsManager, IAnalyticsEventManager
    {
        private readonly IUserSettings _userSettings;

        /// <summary>
        /// Runs once, before the first instance is created or any static member is used, so the SDK
        /// is active before anything can be reported.
        /// </summary>
        static AnalyticsManager()
        {
            InitAppMetrica();
        }

        public AnalyticsManager(IUserSettings userSettings) 
        {
            _userSettings = userSettings;
        }

        #region Initializers

        /// <summary>
        /// Sets a ten-minute session timeout and turns crash tracking off in the SDK configuration.
        /// </summary>
        private static void InitAppMetrica()
        {
            YandexMetrica.Activate("YOUR_APPMETRICA_API_KEY");
            YandexMetrica.Config.SessionTimeout = TimeSpan.FromMinutes(10);
            YandexMetrica.Config.CrashTracking = false;
        }

        /// <summary>
        /// Static, and ignores the user setting because it always passes canSend as true. The
        /// custom format rounds and drops decimals, so 512.4 gives "FreeSpace Less Then 512mb"; a
        /// value under 0.5 leaves no digits and gives "FreeSpace Less Then mb".
        /// </summary>
        public static void SendFreeSpaceEvent(double freeSpaceInMb)
        {
            InnerSendEvent("FreeSpace Less Then " + $"{freeSpaceInMb:####}mb", null, true);
        }

        #endregion


        #region IAnalyticsManager

        /// <summary>
        /// Does nothing when the user has disabled analytics. A null exception is replaced by a
        /// placeholder exception so the SDK always receives one. Any failure inside, including
        /// reading the setting, is swallowed, so reporting never throws to the caller.
        /// </summary>
        public void SendError(string message, Exception exception)
        {
            try
            {
                if (!_userSettings.AnalyticsIsEnabled)
                    return;

                YandexMetrica.ReportError(message, exception ?? new Exception("Exception = null"));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the same guard, null substitution and swallowing as SendError, but reports the
        /// exception as unhandled.
        /// </summary>
        public void SendException(Exception exception)
        {
            try
            {
                if (!_userSettings.AnalyticsIsEnabled)
                    return;

                YandexMetrica.ReportUnhandledException(exception ?? new Exception("Exception = null"));
            }
            catch
            {
            }
        }

        public void SendEvent(string action)
        {
            InnerSendEvent(action, null);
        }

        /// <summary>
        /// Each call returns a fresh builder with an empty parameter set, so events started here
        /// share no state.
        /// </summary>
        public IAnalyticsEventManager GetEvent()
        {
            return new Event(this);
        }

        /// <summary>
        /// Starts a new builder and adds the first pair; later WithParam calls change that same
        /// builder.
        /// </summary>
        public IAnalyticsEventManager WithParam(string key, string value)
        {
            return new Event(this).WithParam(key, value);
        }

        /// <summary>
        /// The elapsed-time clock starts here, when the builder is created, not when parameters are
        /// added.
        /// </summary>
        public IAnalyticsEventManager WithTimeSpent()
        {
            return new EventWithTimeSpent(this);
        }

        #endregion

        #region IAnalyticsEventManager

        // ReSharper disable once ParameterHidesMember
        public IAnalyticsEventManager WithParam(string key, bool value)
        {
            // Bools go through bool.ToString, so values arrive as "True" or "False", in a new
            // builder.
            return WithParam(key, value.ToString());
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Reads the user setting at send time, so turning analytics off also stops builders that
        /// were created earlier.
        /// </summary>
        protected void InnerSendEvent(string action, Dictionary<string, string> parameters)
        {
            InnerSendEvent(action, parameters, _userSettings.AnalyticsIsEnabled);
        }

        /// <summary>
        /// With parameters, the event body is a JSON-like object built by plain string
        /// interpolation, with keys and values inserted as they are: {"a":"1","b":"2"}. An empty
        /// dictionary yields "{}", and a null one reports the bare event name. Errors are
        /// swallowed.
        /// </summary>
        protected static void InnerSendEvent(string action, Dictionary<string, string> parameters, bool canSend)
        {
            try
            {
                if (!canSend)
                    return;

                if (parameters == null)
                    YandexMetrica.ReportEvent(action);
                else
                {
                    var keyPairValues = from pair in parameters
                        select $"\"{pair.Key}\":\"{pair.Value}\"";

                    YandexMetrica.ReportEvent(action, $"{{{string.Join(",", keyPairValues)}}}");
                }
            }
            catch
            {
            }
        } 

        #endregion

        /// <summary>
        /// A mutable builder: WithParam changes this instance and returns it, so chained calls add
        /// to one dictionary, and a repeated key keeps its last value.
        /// </summary>
        private class Event : IAnalyticsEventManager
        {
            private readonly AnalyticsManager _analyticsManager;
            private readonly Dictionary<string, string> _parameters;

            public Event(AnalyticsManager analyticsManager)
            {
                _analyticsManager = analyticsManager;
                _parameters = new Dictionary<string, string>();
            }

            /// <summary>
            /// Copies the dictionary so the new builder and its source can change independently.
            /// </summary>
            private Event(AnalyticsManager analyticsManager, Dictionary<string, string> parameters)
            {
                _analyticsManager = analyticsManager;
                _parameters = new Dictionary<string, string>(parameters);
            }

            public virtual void SendEvent(string action)
            {
                _analyticsManager.InnerSendEvent(action, _parameters);
            }

            /// <summary>
            /// Returns a snapshot copy; later WithParam calls on either builder do not affect the
            /// other.
            /// </summary>
            public IAnalyticsEventManager GetEvent()
            {
                return new Event(_analyticsManager, _parameters);
            }

            // ReSharper disable once ParameterHidesMember
            public IAnalyticsEventManager WithParam(string key, bool value)
            {
                return WithParam(key, value.ToString());
            }

            public IAnalyticsEventManager WithTimeSpent()
            {
                // Carries the current parameters over into a timed builder whose clock starts now.
                return new EventWithTimeSpent(_analyticsManager, _parameters);
            }

            public IAnalyticsEventManager WithParam(string key, string value)
            {
                if (_parameters.ContainsKey(key))
                    _parameters[key] = value;
                else
                    _parameters.Add(key, value);
                return this;
            }
        }

        private class EventWithTimeSpent : Event
        {
            private readonly DateTimeOffset _dateTimeStart;

            public EventWithTimeSpent(AnalyticsManager analyticsManager) : base(analyticsManager)
            {
                _dateTimeStart = DateTimeOffset.UtcNow;
            }

            /// <summary>
            /// Chains to the one-argument constructor first, so the start time is set before the
            /// copied parameters are added through WithParam.
            /// </summary>
            public EventWithTimeSpent(AnalyticsManager analyticsManager, Dictionary<string, string> parameters) : this(analyticsManager)
            {
                foreach (var item in parameters)
                {
                    WithParam(item.Key, item.Value);
                }
            }

            public override void SendEvent(string action)
            {
                // Whole seconds, rounded with invariant culture, so 12.6 s becomes "13". The value
                // is written into this builder's own parameters, so sending again overwrites
                // TimeSpent with the newer duration.
                var diff = (DateTimeOffset.UtcNow - _dateTimeStart).TotalSeconds;
                WithParam("TimeSpent", diff.ToString("0", CultureInfo.InvariantCulture));
                base.SendEvent(action);
            }
        }
    }
}
