/*
 * Gives an RPC error a typed shape and an exception to carry it. RpcErrorResponse holds the
 * error's code and debug text inside one nested member, and RpcErrorException wraps such a
 * response and uses its code as the exception message.
 */
using System;
using System.Runtime.Serialization;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class RpcErrorResponse
    {
        [MsgPack.SerializeInfo("rpc_error")]
        public ResponseRpcErrorContent Content { get; set; }

        public class ResponseRpcErrorContent
        {
            [MsgPack.SerializeInfo("code")]
            public string Code { get; set; }

            [MsgPack.SerializeInfo("debug")]
            public string Debug { get; set; }
        }
    }

    public class RpcErrorException : Exception
    {
        public RpcErrorResponse Response { get; private set; }

        /// <summary>
        /// Response and its Content must both be non-null, because the code is read in the base
        /// call. The other constructors leave Response null.
        /// </summary>
        public RpcErrorException(RpcErrorResponse response)
            : base(response.Content.Code)
        {
            this.Response = response;
        }

        public RpcErrorException()
            : base()
        {
        }

        public RpcErrorException(string message)
            : base(message)
        {
        }

        public RpcErrorException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected RpcErrorException(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
