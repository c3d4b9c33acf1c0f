/*
 * JSON envelope of the balance request: a status code plus the list of TelecomBalance records that
 * TelecomManager.GetBalanceInfo returns.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Jaltario.Common.Models;

namespace Jaltario.Telecom
{
    public class TelecomClientBalanceResponse
    {
        [JsonProperty("response")]
        public List<TelecomBalance> Balance { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }
    }
}
