/*
 * Card transfer lookups: a bank dictionary with an emptiness flag, a bool check on a card number's
 * issuer, and the currency for a receiver subtype and number.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Jaltario.Common.Models;
using Jaltario.Payments;

namespace Jaltario.P2PTransfer
{
    public interface IP2PTransferManager
    {
        bool BanksDictionaryIsEmpty { get; }

        Task<List<BankDict>> GetBanksDictionaryAsync();

        Task<bool> CardBankIssuuer(string number);

        Task<Currency> CardsCurrency(RurPaymentReceiverSubType type, string number, bool isAutoTransfer);
    }
}
