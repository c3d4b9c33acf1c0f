using System.Threading.Tasks;

namespace Jaltario.RequestManagers.Ufs
{
    /// <summary>
    /// Авторизация для внешних шлюзов процессов: своей сессии УФС у них нет, поэтому
    /// запрос идет с постоянным идентификатором, а сброс ничего не делает.
    /// </summary>
    public class UfsMockAuthService : IUfsAuthService
    {
        private const string MockSessionId = "external";

        public Task<string> GetUfsSessionId()
        {
            return Task.FromResult(MockSessionId);
        }

        public void Reset()
        {
        }
    }
}
