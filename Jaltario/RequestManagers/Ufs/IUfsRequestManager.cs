using System.Threading.Tasks;

namespace Jaltario.RequestManagers.Ufs
{
    /// <summary>
    /// Создание сессии УФС по токену, выданному ЕРИБ.
    /// </summary>
    public interface IUfsRequestManager
    {
        Task<UfsContainer<SessionCreate>> GetUfsSession();
    }
}
