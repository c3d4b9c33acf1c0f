using System.Threading.Tasks;

namespace Jaltario.Thanks
{
    /// <summary>
    /// Баланс бонусной программы по адресу, который выдал ЕРИБ.
    /// </summary>
    public interface IThanksRequestManager
    {
        Task<ThanksBalanceResponse> ThanksAmount(string url);
    }
}
