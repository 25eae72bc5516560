/*
 * Exception for an unacceptable message id, keeping the id both in MessageId and in Message.
 */
using System;

namespace SolteRex {
    public class IllegalMessageIdException : Exception {
        public int MessageId { get; private set; }

        public IllegalMessageIdException(int messageId)
            : base("Illegal message id: " + messageId) {
            MessageId = messageId;
        }
    }
}
