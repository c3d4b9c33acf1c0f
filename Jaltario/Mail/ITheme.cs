namespace Jaltario.Mail
{
    /// <summary>
    /// Тема обращения.
    /// </summary>
    public interface ITheme
    {
        /// <summary>
        /// Id is what gets stored, for example in IMail.ThemeId.
        /// </summary>
        string Id { get; }
        string Description { get; }
    }
}
