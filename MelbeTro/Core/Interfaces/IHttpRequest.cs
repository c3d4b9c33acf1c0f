/*
 * A request as a URI string plus parameter and header dictionaries; HttpRequestSender posts the
 * parameters form-encoded.
 */
using System.Collections.Generic;

namespace melbeTro.Core.Interfaces
{
    public interface IHttpRequest
    {
        string Uri { get; }

        Dictionary<string, string> Parameters { get; }

        Dictionary<string, string> Headers { get; }
    }
}
