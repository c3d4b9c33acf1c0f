/*
 * Closes a messenger session by posting with no body to the session's close endpoint under Host.
 * It reports success only when the response's ErrorCode is zero.
 */
namespace Jaltario.Messenger
{
    using System;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading.Tasks;
    using System.Xml.Serialization;
    using Jaltario.Common.Models.Messenger;
    using Jaltario.Common.Utils;
    using Jaltario.RequestManagers.Crowdgifting;
    using Jaltario.RequestManagers.Ufs;

    public partial class MessengerRequestManager : UfsRequestManagerBase, IMessengerRequestManager
	{
        public async Task<bool> Close(string sessionId)
        {
            var response = await this.Post<MessengerEmptyResponse>($"{this.Host}/sessions/{sessionId}/close", null, null);

            return response.ErrorCode == 0;
        }
	}
}
