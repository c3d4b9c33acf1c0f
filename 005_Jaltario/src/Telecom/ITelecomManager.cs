namespace Jaltario.Telecom
{
    /// <summary>
    /// Both values are returned as strings.
    /// </summary>
    public interface ITelecomManager
    {
        string GetProviderId();
        string GetRecommendedSumToRefill();
    }
}
