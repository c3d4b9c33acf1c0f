using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;

namespace Jaltario.Personalization
{
    /// <summary>
    /// Keeps the user's dimensions (product counts, screens used) and picks the cluster that lays
    /// out the main screen.
    /// </summary>
    public partial class ClusterManager
    {
        private readonly IDemoService _demoService;
        private readonly IAppConfigurations _appConfigurations;
        private readonly IClusterDimensionsDataSource _clusterDimensionsDataSource;
        private readonly List<IDefinedCluster> _definedClusters = new List<IDefinedCluster> { new OneCardCluster() };
        private readonly IDefinedCluster _defaultDefinedCluster = new DefaultCluster();
        private IDefinedCluster _currentCluster;

        public ClusterManager(IDemoService demoService, IAppConfigurations appConfigurations, IClusterDimensionsDataSource clusterDimensionsDataSource)
        {
            _demoService = demoService;
            _appConfigurations = appConfigurations;
            _clusterDimensionsDataSource = clusterDimensionsDataSource;
        }

        /// <summary>
        /// Stored at once; the cluster changes at the next SendUserClusterSlices. Nothing is kept
        /// in demo mode or with clustering off.
        /// </summary>
        public async void SetDimension(DimensionType key, int value)
        {
            if (_demoService.IsDemo || !_appConfigurations.ClusteringEnabled)
            {
                return;
            }

            await _clusterDimensionsDataSource.SetDimension(key, value);
        }

        /// <summary>
        /// Picks the cluster from the stored dimensions at the start of a session and reports it.
        /// </summary>
        public Task CalculateActualCluster()
        {
            return SendUserClusterSlices();
        }

        /// <summary>
        /// Stores the target count as a dimension and hands the list back unchanged.
        /// </summary>
        public Task<List<Jaltario.Common.Models.Target>> PrepareTargets(List<Jaltario.Common.Models.Target> targets)
        {
            SetDimension(DimensionType.Target, targets?.Count ?? 0);
            return Task.FromResult(targets);
        }

        public IDefinedCluster GetCurrentCluster()
        {
            return _currentCluster ?? _defaultDefinedCluster;
        }

        private Task SendClusterSlices(ClusterDimensionsSet clusterDimensionsSet)
        {
            Log.Debug("Cluster {0}: {1}", GetCurrentCluster().GetGeneralViewModelType(),
                string.Join(", ", clusterDimensionsSet.Values.Select(x => x.Key + "=" + x.Value)));
            return Task.FromResult(0);
        }

        public void Clean(CleaningState state)
        {
            _currentCluster = null;
        }
    }
}
