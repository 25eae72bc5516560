/*
 * Exception that carries, in a private field, the value the encoder could not write.
 */
using System;

namespace SolteRex {
    public class NotEncodableException : Exception {
        private object Value {
            set { o = value; }
        }

        public NotEncodableException(object o) {
            Value = o;
        }
        private object o;
    }
}
