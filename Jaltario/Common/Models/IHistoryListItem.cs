namespace Jaltario.Common.Models
{
    /// <summary>
    /// An entry of the history list: an operation or a date separator.
    /// </summary>
    public interface IHistoryListItem
    {
    }
}
