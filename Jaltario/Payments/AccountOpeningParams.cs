/*
 * Custom payment parameters for opening a deposit: the deposit, its rate kept as text, and
 * editable deposit properties.
 */
using Jaltario.DepositOpening;
using Jaltario.Payments.Steps;

namespace Jaltario.Payments
{
    public class AccountOpeningParams : ICustomPayParameters
    {
        public Deposit Deposit { get; set; }
        public string Rate { get; set; }
        public IDepositPropertiesEditable DepositProperties;
    }
}
