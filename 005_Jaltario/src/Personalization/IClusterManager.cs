namespace Jaltario.Personalization
{
    /// <summary>
    /// A dimension is set with an int value, and the current cluster is read back from the manager.
    /// </summary>
    public interface IClusterManager
    {
        void SetDimension(DimensionType key, int value);
        IDefinedCluster GetCurrentCluster();
    }
}
