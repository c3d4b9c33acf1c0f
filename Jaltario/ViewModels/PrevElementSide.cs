namespace Jaltario.ViewModels
{
    /// <summary>
    /// С какой стороны был предыдущий выбранный элемент меню (направление анимации)
    /// </summary>
    public enum PrevElementSide
    {
        None,
        Left,
        Right
    }
}
