using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.Personalization
{
    /// <summary>
    /// Stores the last value of each cluster dimension.
    /// </summary>
    public interface IClusterDimensionsDataSource
    {
        Task SetDimension(DimensionType key, int value);
        Task<List<ClusterDimension>> GetDimensions();
    }
}
