namespace Jaltario.Common.Models
{
    /// <summary>
    /// The common contract for every product in the app.
    /// </summary>
    public interface IProduct
    {
        /// <summary>
        /// Entity's identificator.
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// It's name for user.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// ERIB-specific product id.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// Type of product.
        /// </summary>
        ProductType ProductType { get; }

        /// <summary>
        /// Aviable money in product.
        /// </summary>
        Money Balance { get; set; }
    }
}
