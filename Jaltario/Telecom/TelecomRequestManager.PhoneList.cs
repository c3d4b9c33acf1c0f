/*
 * Sends the phone list request to the current stand and returns the parsed
 * TelecomPhoneListResponse.
 */
using Jaltario.Requests.Erib;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.Common.Utils;
using Jaltario.Interfaces;
using Jaltario.RequestManagers.Ufs;
using System.Net.Http;

namespace Jaltario.Telecom
{
    public partial class TelecomRequestManager : UfsRequestManagerBase, ITelecomRequestManager
    {
        /// <summary>
        /// Запрос на список телефонов
        /// </summary>
        public async Task<TelecomPhoneListResponse> GetListDaldaRexPhones()
        {
            // The request uses a fixed path and passes null for both remaining arguments.
            var result = await _currentEribStand.SendRequest<TelecomPhoneListResponse>("/private/getListDaldaRexPhones.do", null, null);
            return result;
        }
    }
}
