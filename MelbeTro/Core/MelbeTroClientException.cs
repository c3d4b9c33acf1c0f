/*
 * Exception for a server reply that carries an error code; the error detail becomes its Message.
 */
using System;

namespace melbeTro.Core
{
    public class MelbeTroClientException : Exception
    {
        public string ErrorCode { get; private set; }

        public MelbeTroClientException(string errorCode, string errorMessage)
            : base(errorMessage)
        {
            ErrorCode = errorCode;
        }
    }
}
