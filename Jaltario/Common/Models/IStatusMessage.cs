namespace Jaltario.Common.Models
{
    /// <summary>
    /// Text and ElementId are both writable, so implementers must allow both to be set after
    /// construction.
    /// </summary>
    public interface IStatusMessage
    {
        /// <summary>
        /// Текст сообщения.
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Идентификатор сообщения.
        /// </summary>
        string ElementId { get; set; }
    }
}
