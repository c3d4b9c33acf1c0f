namespace Jaltario.RequestManagers.Ufs
{
    /// <summary>
    /// Reset takes no arguments and returns nothing.
    /// </summary>
    public interface IUfsAuthService
    {
        void Reset();
    }
}
