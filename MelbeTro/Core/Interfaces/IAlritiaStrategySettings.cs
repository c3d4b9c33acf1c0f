/*
 * Three read-only settings values that implementations supply; nothing here sets them.
 */
namespace melbeTro.Core.Interfaces
{
    public interface IAlritiaStrategySettings
    {
        string ProviderUid { get; }

        string AppPackage { get; }

        bool IsLocationEnabled { get; }
    }
}
