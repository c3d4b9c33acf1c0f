namespace Jaltario.Requests.Ufs
{
    /// <summary>
    /// Cancel is the only operation this contract exposes.
    /// </summary>
    public interface IUfsRequest
    {
        void Cancel();
    }
}
