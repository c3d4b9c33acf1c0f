/*
 * Custom payment parameters whose only content is the account the operation applies to.
 */
using Jaltario.Common.Models;
using Jaltario.Payments.Steps;

namespace Jaltario.Payments
{
    public class AccountChangeInterestDestinationClaimParams : ICustomPayParameters
    {
        public Account Account;
    }
}
