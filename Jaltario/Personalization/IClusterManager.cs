/*
 * Records integer values per dimension, recalculates the current cluster asynchronously and
 * returns it, and prepares a list of targets asynchronously.
 */
namespace Jaltario.Personalization
{
    public interface IClusterManager
    {
        void SetDimension(DimensionType key, int value);
        IDefinedCluster GetCurrentCluster();
        System.Threading.Tasks.Task CalculateActualCluster();
        System.Threading.Tasks.Task<System.Collections.Generic.List<Jaltario.Common.Models.Target>> PrepareTargets(System.Collections.Generic.List<Jaltario.Common.Models.Target> targets);
    }
}
