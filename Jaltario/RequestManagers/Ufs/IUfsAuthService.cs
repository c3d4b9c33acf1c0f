using System.Threading.Tasks;

namespace Jaltario.RequestManagers.Ufs
{
    /// <summary>
    /// Reset takes no arguments and returns nothing.
    /// </summary>
    public interface IUfsAuthService
    {
        void Reset();

        /// <summary>
        /// Id of the current UFS session; a new session is requested when none is held.
        /// </summary>
        Task<string> GetUfsSessionId();
    }
}
