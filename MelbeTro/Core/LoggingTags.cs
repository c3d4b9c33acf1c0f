/*
 * Shared tag strings passed to the logger: a default one and a persistent one.
 */
namespace melbeTro.Core
{
    public class LoggingTags
    {
        public static readonly string Default = "ALRITIA_DEFAULT";
        public static readonly string Persistent = "ALRITIA_PERSISTENT";

        public LoggingTags() {}
    }
}
