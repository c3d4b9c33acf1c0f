using System;

namespace Jaltario.Personalization
{
    /// <summary>
    /// One stored dimension value. A stored key that is no longer a DimensionType name reads as
    /// DimensionType.None.
    /// </summary>
    public class ClusterDimension
    {
        public ClusterDimension(string key, int value, DateTime date)
        {
            DimensionType type;
            Key = Enum.TryParse(key, out type) ? type : DimensionType.None;
            Value = value;
            Date = date;
        }

        public DimensionType Key { get; }

        public int Value { get; }

        public DateTime Date { get; }
    }
}
