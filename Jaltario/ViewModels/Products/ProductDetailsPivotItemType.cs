namespace Jaltario.ViewModels.Products
{
    /// <summary>
    /// Вкладка экрана продукта
    /// </summary>
    public enum ProductDetailsPivotItemType
    {
        Details,
        Operations,
        Debt
    }
}
