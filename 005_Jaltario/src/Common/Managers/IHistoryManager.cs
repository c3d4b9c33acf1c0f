namespace Jaltario.Common.Managers
{
    /// <summary>
    /// Paged history; CanLoadMore tells whether there is another page to load.
    /// </summary>
    public interface IHistoryManager
    {
        bool CanLoadMore();
        void Clean();
    }
}
