/*
 * Holds an HTTP request as a URI plus header and parameter dictionaries, with value equality over
 * all three. Equality and hashing must agree because instances may be compared or used as keys.
 * Equals goes field by field and returns false at the first difference. The hash mixes the URI
 * hash with an order-independent hash of each dictionary, so two equal requests always get the
 * same hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using melbeTro.Core.Interfaces;

namespace melbeTro.Core.DefaultImplementations
{
    public class HttpRequest : IHttpRequest, IEquatable<IHttpRequest>
    {
        public HttpRequest(string uri, Dictionary<string,string> headers, Dictionary<string,string> parameters)
        {
            Uri = uri;
            Headers = headers;
            Parameters = parameters;
        }

        public string Uri { get; private set; }
        public Dictionary<string, string> Parameters { get; private set; }
        public Dictionary<string, string> Headers { get; private set; }

        public bool Equals(IHttpRequest other)
        {
            // string.Equals is ordinal, so URIs differing only in case are unequal.
            if (!string.Equals(Uri, other.Uri))
                return false;

            // Counts are compared as int?, so a null dictionary differs from an empty one (null !=
            // 0). Pairs are compared position by position, so equal maps must also enumerate in
            // the same order.
            if (Parameters?.Count != other.Parameters?.Count || (Parameters != null && !Parameters.SequenceEqual(other.Parameters)))
                return false;

            if (Parameters != null)
            {
                // A request carrying a sessionKey parameter that is null or empty is never equal
                // to another request, even one with identical contents.
                if (Parameters.ContainsKey("sessionKey") && string.IsNullOrEmpty(Parameters["sessionKey"]))
                    return false;
            }

            if (Headers?.Count != other.Headers?.Count || (Headers != null && !Headers.SequenceEqual(other.Headers)))
                return false;
            

            return true;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requires the exact same runtime type, so a subclass instance never equals a base
            // HttpRequest.
            if (obj.GetType() != GetType()) return false;
            return Equals((HttpRequest)obj);
        }

        public override int GetHashCode()
        {
            // Multiplying by 397 can overflow, and unchecked makes it wrap instead of throwing
            // under a checked build.
            unchecked
            {
                var hashCode = (Uri != null ? Uri.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Parameters != null ? GetHashCode(Parameters) : 0);
                hashCode = (hashCode*397) ^ (Headers != null ? GetHashCode(Headers) : 0);
                return hashCode;
            }
        }

        private int GetHashCode(Dictionary<string,string> dictionary)
        {
            // An empty dictionary hashes to 0, the same as a null one.
            if(dictionary.Count == 0) return 0;

            var first = dictionary.First();
            // XOR of every key hash and value hash, so the result does not depend on enumeration
            // order; a null value adds 0.
            return dictionary.Skip(1).Aggregate(first.Key.GetHashCode() ^ (first.Value?.GetHashCode() ?? 0), (hash, pair) => hash ^ pair.Key.GetHashCode() ^ (pair.Value?.GetHashCode() ?? 0));
        }
    }
}
