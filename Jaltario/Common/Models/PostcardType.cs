namespace Jaltario.Common.Models
{
    /// <summary>
    /// Виды открыток для фотобанка.
    /// </summary>
    public enum PostcardType
    {
        /// <summary>
        /// none is 0, so an unset postcard side matches neither cover nor back.
        /// </summary>
        none,
        /// <summary>
        /// Лицевая сторона открытки
        /// </summary>
        cover,
        /// <summary>
        /// Оборотная сторона открытки
        /// </summary>
        back,

        // The names the profile and registration view models use.
        None = none,
        Cover = cover,
        Back = back,
        PostcardCover = cover,
        PostcardBack = back
    }
}
