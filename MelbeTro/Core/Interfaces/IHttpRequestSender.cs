namespace melbeTro.Core.Interfaces
{
    /// <summary>
    /// Posts a request and returns the response body. Enter and Exit bracket a run of requests
    /// that must not interleave with another run.
    /// </summary>
    public interface IHttpRequestSender
    {
        string Post(IHttpRequest request);

        void Enter();

        void Exit();
    }
}
