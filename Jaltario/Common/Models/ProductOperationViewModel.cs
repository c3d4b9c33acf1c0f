namespace Jaltario.Common.Models
{
    /// <summary>
    /// Вьюха для операций по продукту.
    /// </summary>
    public class ProductOperationViewModel 
    {
        /// <summary>
        /// Gets or sets Дата.
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// Gets or sets Описание.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets Приход.
        /// </summary>
        public string SumPlus { get; set; }

        /// <summary>
        /// Gets or sets Расход.
        /// </summary>
        public string SumMinus { get; set; }
    }
}
