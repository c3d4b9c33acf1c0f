using Jaltario.Common.Models;

namespace Jaltario.Common.Managers
{
    /// <summary>
    /// Looks up products; AlfManager also calls ListAll on it.
    /// </summary>
    public interface IProductsManager
    {
        #region Изменения IoC
        IProduct FindCardByNativeNumber(string cardName);
        #endregion Изменения IoC
    }
}
