using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jaltario.Ima
{
    /// <summary>
    /// Виды обезличенных металлических счетов, доступные для открытия.
    /// </summary>
    public interface IImaManager
    {
        Task<List<Jaltario.Common.Models.ImaProduct>> GetImaOpeningTypesAsync();
    }
}
