/*
 * Base for a typed server request: a subclass supplies the parameters, and the endpoint path is
 * set once in the constructor.
 */
using System.Collections.Generic;
using melbeTro.Core.Interfaces;

namespace melbeTro.Core {
    public abstract class ServerRequest<TResponse> : IServerRequest<TResponse>
    {
        public abstract Dictionary<string, string> Parameters { get; }
        public string Endpoint { get; }

        protected ServerRequest(string endpoint) {
            Endpoint = endpoint;
        }
    }
}
