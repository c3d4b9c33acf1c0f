namespace Jaltario.Common.Models
{
    /// <summary>
    /// Интерфейс региона.
    /// </summary>
    public interface IRegion
    {
        /// <summary>
        /// Идентификатор.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Название региона.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Описание региона.
        /// </summary>
        string Description { get; }
    }
}
