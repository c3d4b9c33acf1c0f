/*
 * Mobile bank data per card id: LoadCardInfoAsync loads it, and isMustUpdate forces a reload;
 * other members read hints, status and phone numbers, or change the tariff.
 */
namespace Jaltario.MobileBank
{
    public interface IMobileBankManager
    {
        string GetHint(string cardId);

        string GetSerivceStatus(string cardId);

        System.Threading.Tasks.Task LoadCardInfoAsync(bool isMustUpdate = false);

        System.Collections.Generic.List<PhoneNumberItem> GetNumbers(string cardId);

        System.Threading.Tasks.Task<bool> ChangeTarif(string cardId, string phoneNumber, Tarif tarif);
    }
}
