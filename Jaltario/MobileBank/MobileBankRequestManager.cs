/*
 * Sends the two Mobile Bank requests through the authenticated calls of UfsRequestManagerBase,
 * both addressed under the current stand's MobileBankUrl. Reading the list is a GET of "/list",
 * and a tariff change is a POST of "/update"; each answer comes back wrapped in a UfsContainer.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Core;
using Jaltario.Fraud;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Stands.Ufs;

namespace Jaltario.MobileBank
{
    /// <summary>
    /// Запросы Мобильного банка: телефоны, подключённые к картам, и смена тарифа.
    /// </summary>
    public interface IMobileBankRequestManager
    {
        Task<UfsContainer<ListResponse>> GetPhoneList();

        Task<UfsContainer<UpdateResponse>> UpdatePhoneInfo(long cardId, string phoneNumber, string tarif);
    }

    /// <summary>
    /// Both requests go to the stand's MobileBankUrl under the UFS session.
    /// </summary>
    public class MobileBankRequestManager : UfsRequestManagerBase, IMobileBankRequestManager
    {
        public MobileBankRequestManager(IUfsStandsFactory ufsStandsFactory, IUfsAuthService ufsAuthService, IFraudManager fraudManager, IAppInfo appInfo)
            : base(ufsStandsFactory, ufsAuthService, fraudManager, appInfo)
        {
        }

        public Task<UfsContainer<ListResponse>> GetPhoneList()
        {
            return AuthGet<UfsContainer<ListResponse>>(CurrentStand.MobileBankUrl + "/list");
        }

        public Task<UfsContainer<UpdateResponse>> UpdatePhoneInfo(long cardId, string phoneNumber, string tarif)
        {
            // The keys are the wire names of the POST body; cardId is put in as a number, not as a
            // string.
            var content = new Dictionary<string, object>
            {
                { "cardId", cardId },
                { "phoneNumber", phoneNumber },
                { "tarif", tarif }
            };

            return AuthPost<UfsContainer<UpdateResponse>>(CurrentStand.MobileBankUrl + "/update", content);
        }
    }
}
