/*
 * Returns the provider id and a recommended refill sum as strings. It loads the phone list
 * asynchronously, and that list can then be passed in to fetch balances.
 */
namespace Jaltario.Telecom
{
    public interface ITelecomManager
    {
        string GetProviderId();
        string GetRecommendedSumToRefill();
        System.Threading.Tasks.Task<System.Collections.Generic.List<TelecomPhone>> GetPhoneList();
        System.Threading.Tasks.Task<System.Collections.Generic.List<TelecomBalance>> GetBalanceInfo(System.Collections.Generic.List<TelecomPhone> telecomPhoneList);
    }
}
