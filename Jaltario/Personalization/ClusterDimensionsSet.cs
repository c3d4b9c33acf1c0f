using System.Collections.Generic;
using System.Linq;

namespace Jaltario.Personalization
{
    /// <summary>
    /// The user's dimensions by type; where one type was stored more than once, the latest value
    /// counts.
    /// </summary>
    public class ClusterDimensionsSet
    {
        private readonly Dictionary<DimensionType, int> _values;

        public ClusterDimensionsSet(IEnumerable<ClusterDimension> dimensions)
        {
            _values = (dimensions ?? Enumerable.Empty<ClusterDimension>())
                .Where(x => x.Key != DimensionType.None)
                .GroupBy(x => x.Key)
                .ToDictionary(x => x.Key, x => x.OrderBy(d => d.Date).Last().Value);
        }

        /// <summary>
        /// 0 for a type the user has no value for.
        /// </summary>
        public int this[DimensionType type]
        {
            get
            {
                int value;
                return _values.TryGetValue(type, out value) ? value : 0;
            }
        }

        public IEnumerable<KeyValuePair<DimensionType, int>> Values => _values;
    }

    /// <summary>
    /// A cluster the main screen is laid out for.
    /// </summary>
    public abstract class DefinedCluster : IDefinedCluster
    {
        private readonly GeneralViewModelType _generalViewModelType;

        protected DefinedCluster(GeneralViewModelType generalViewModelType)
        {
            _generalViewModelType = generalViewModelType;
        }

        public GeneralViewModelType GetGeneralViewModelType()
        {
            return _generalViewModelType;
        }

        public abstract bool IsMatchClusterDimensions(ClusterDimensionsSet dimensions);

        public bool Equals(ClusterDimensionsSet other)
        {
            return other != null && IsMatchClusterDimensions(other);
        }
    }

    /// <summary>
    /// A user whose only product is one debit card gets the one-card main screen.
    /// </summary>
    public class OneCardCluster : DefinedCluster
    {
        public OneCardCluster() : base(GeneralViewModelType.OneCard)
        {
        }

        public override bool IsMatchClusterDimensions(ClusterDimensionsSet dimensions)
        {
            return dimensions[DimensionType.Card] == 1
                && dimensions[DimensionType.CreditCard] == 0
                && dimensions[DimensionType.Account] == 0
                && dimensions[DimensionType.Loan] == 0
                && dimensions[DimensionType.Ima] == 0
                && dimensions[DimensionType.Target] == 0;
        }
    }

    /// <summary>
    /// Everyone else: the default main screen.
    /// </summary>
    public class DefaultCluster : DefinedCluster
    {
        public DefaultCluster() : base(GeneralViewModelType.Default)
        {
        }

        public override bool IsMatchClusterDimensions(ClusterDimensionsSet dimensions)
        {
            return true;
        }
    }
}
