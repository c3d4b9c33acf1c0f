namespace Jaltario.Requests.Erib
{
    /// <summary>
    /// Cancel is the only operation this contract exposes.
    /// </summary>
    public interface IEribRequest
    {
        void Cancel();
    }
}
