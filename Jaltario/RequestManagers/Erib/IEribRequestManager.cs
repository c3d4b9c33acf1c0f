using System.Threading.Tasks;

namespace Jaltario.RequestManagers.Erib
{
    /// <summary>
    /// Запросы к ЕРИБ. Каждый метод отправляет один запрос через текущий стенд
    /// (IEribStandsFactory.GetCurrentStand), остальные части интерфейса лежат рядом
    /// в файлах EribRequestManager.*.cs по направлениям.
    /// </summary>
    public partial interface IEribRequestManager
    {
        /// <summary>
        /// Базовый (неаутентифицированный) хост текущего стенда.
        /// </summary>
        string Host { get; }

        Task ResetApp();
    }
}
