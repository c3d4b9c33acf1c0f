using System.Collections.Generic;

namespace melbeTro.Core.Interfaces
{
    /// <summary>
    /// A server call answered with TResponse.
    /// </summary>
    public interface IServerRequest<TResponse>
    {
        string Endpoint { get; }

        Dictionary<string, string> Parameters { get; }
    }
}
