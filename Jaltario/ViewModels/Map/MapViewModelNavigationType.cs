namespace Jaltario.ViewModels.Map
{
    /// <summary>
    /// Ключ, по которому контейнер выбирает экран карты: обычная карта банкоматов и отделений или
    /// выбор отделения для получения кредитной карты
    /// </summary>
    public enum MapViewModelNavigationType
    {
        Base,
        LoanCardOffer
    }
}
