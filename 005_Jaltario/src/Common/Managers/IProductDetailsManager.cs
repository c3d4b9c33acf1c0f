using Jaltario.Common.Models;

namespace Jaltario.Common.Managers
{
    /// <summary>
    /// Gives product details with no fixed type; the caller casts the result.
    /// </summary>
    public interface IProductDetailsManager
    {
        object GetRawDetails(IProduct product);
    }
}
