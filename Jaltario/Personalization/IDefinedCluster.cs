/*
 * Describes a cluster that can compare itself with a set of cluster dimensions and tell which
 * general view model type to show.
 */
using System;

namespace Jaltario.Personalization
{
    public interface IDefinedCluster : IEquatable<ClusterDimensionsSet>
    {
        GeneralViewModelType GetGeneralViewModelType();

        bool IsMatchClusterDimensions(ClusterDimensionsSet dimensions);
    }
}
