/*
 * Exception type that carries only a message.
 */
using System;

namespace melbeTro.Core {
    public class SequrityTokenBuilderException : Exception {

        public SequrityTokenBuilderException(string message) : base(message) {
        }
    }
}
