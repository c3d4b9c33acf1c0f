namespace Jaltario.Map
{
    /// <summary>
    /// Состояние экрана карты: карта, детали точки, список, фильтр, поиск адреса
    /// </summary>
    public enum MapPageState
    {
        StandartState,
        OpenDetailsState,
        OpenListState,
        OpenFilterState,
        SearchAddressState
    }
}
