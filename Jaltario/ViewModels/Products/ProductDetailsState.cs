namespace Jaltario.ViewModels.Products
{
    /// <summary>
    /// Состояние экрана продукта
    /// </summary>
    public enum ProductDetailsState
    {
        Normal,
        Loading,
        Error
    }
}
