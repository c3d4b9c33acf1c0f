/*
 * Chooses the user's current cluster from fetched dimensions and sends the cluster slices, doing
 * nothing in demo mode or when clustering is disabled.
 */
using Jaltario.Core.Configurations;
using Jaltario.Core.Constants;
using Jaltario.Core.Enums;
using Jaltario.Core.Extensions;
using Jaltario.Core.Interfaces;
using Jaltario.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Jaltario.Personalization
{
    using Jaltario.Common.Constants;
    using Jaltario.Common.Utils;
    using Jaltario.Core.Encodings;

    public partial class ClusterManager : IClusterManager, ICleanable
    {
        public async Task SendUserClusterSlices()
        {
            if (_demoService.IsDemo || !_appConfigurations.ClusteringEnabled)
            {
                return;
            }

            List<ClusterDimension> dimensions = await _clusterDimensionsDataSource.GetDimensions();

            ClusterDimensionsSet clusterDimensionsSet = new ClusterDimensionsSet(dimensions);

            // The order of the defined clusters decides ties: the first match wins, and the
            // default is used when none match.
            _currentCluster = _definedClusters
                .FirstOrDefault(v => v.IsMatchClusterDimensions(clusterDimensionsSet))
                ?? _defaultDefinedCluster;

            // Slices go out for the dimension set whether a defined cluster or the default one was
            // chosen.
            SendClusterSlices(clusterDimensionsSet);
        }
    }
}
