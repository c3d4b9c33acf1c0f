// Stand-in for the Yandex.Metrica (AppMetrica) analytics SDK: nothing is sent anywhere; activation, settings and
// every report are kept in memory, in the order made.
using System;
using System.Collections.Generic;

namespace Yandex.Metrica
{
    public class YandexMetricaConfig
    {
        public TimeSpan SessionTimeout { get; set; }

        public bool CrashTracking { get; set; }
    }

    /// <summary>
    /// One report: its kind ("event", "error", "unhandled exception"), name, JSON parameters and exception.
    /// </summary>
    public class YandexMetricaReport
    {
        public string Kind { get; set; }

        public string Name { get; set; }

        public string Json { get; set; }

        public Exception Exception { get; set; }
    }

    public static class YandexMetrica
    {
        private static readonly List<YandexMetricaReport> _reports = new List<YandexMetricaReport>();

        static YandexMetrica()
        {
            Config = new YandexMetricaConfig();
        }

        public static YandexMetricaConfig Config { get; private set; }

        /// <summary>
        /// The API key given to Activate; null before activation.
        /// </summary>
        public static string ApiKey { get; private set; }

        public static IReadOnlyList<YandexMetricaReport> Reports
        {
            get
            {
                lock (_reports)
                {
                    return _reports.ToArray();
                }
            }
        }

        public static void Activate(string apiKey)
        {
            ApiKey = apiKey;
        }

        public static void ReportEvent(string message)
        {
            Add(new YandexMetricaReport { Kind = "event", Name = message });
        }

        public static void ReportEvent(string message, string json)
        {
            Add(new YandexMetricaReport { Kind = "event", Name = message, Json = json });
        }

        public static void ReportError(string message, Exception exception)
        {
            Add(new YandexMetricaReport { Kind = "error", Name = message, Exception = exception });
        }

        public static void ReportUnhandledException(Exception exception)
        {
            Add(new YandexMetricaReport { Kind = "unhandled exception", Name = exception?.Message, Exception = exception });
        }

        private static void Add(YandexMetricaReport report)
        {
            lock (_reports)
            {
                _reports.Add(report);
            }
        }
    }
}
