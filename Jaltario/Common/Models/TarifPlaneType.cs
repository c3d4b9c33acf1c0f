namespace Jaltario.Common.Models
{
    /// <summary>
    /// Tariff plan of the client; Person.TarifPlan holds its number as text ("0" for none).
    /// </summary>
    public enum TarifPlaneType
    {
        None = 0
    }

    public static class TarifPlaneTypeExtensions
    {
        /// <summary>
        /// True when the text is the plan's number, e.g. TarifPlaneType.None and "0".
        /// </summary>
        public static bool CompareToString(this TarifPlaneType type, string value)
        {
            return ((int)type).ToString() == value?.Trim();
        }
    }
}
