namespace Jaltario.Common.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// Продукт списком.
    /// </summary>
    public class ListProduct : IProduct
    {
        #region Implementation of IProduct

        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets название продукта.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets идентификатор продукта.
        /// </summary>
        public string ProductId { get; private set; }

        /// <summary>
        /// Gets тип продукта.
        /// </summary>
        public ProductType ProductType { get; private set; }

        /// <summary>
        /// Gets or sets балансы.
        /// </summary>
        public Money Balance { get; set; }

        #endregion

        /// <summary>
        /// Gets or sets подреквизиты.
        /// </summary>
        public string SubName { get; set; }

        /// <summary>
        /// Gets or sets список подпродуктов. Например для списка кредитов или вкладов ИМА.
        /// </summary>
        public List<IProduct> Products { get; set; }
    }
}
