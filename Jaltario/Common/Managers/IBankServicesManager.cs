/*
 * Looks up a bank service by BankServiceType; aliased enum names share a value and so reach the
 * same service.
 */
using Jaltario.Common.Models;

namespace Jaltario.Common.Managers
{
    public interface IBankServicesManager
    {
        IBankService GetServiceByType(BankServiceType type);
    }
}
