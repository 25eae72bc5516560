/*
 * Describes a gasha cast that is sent as a POST to /cast_gasha. The base WebAPIRequest is
 * parameterised with CastGashaResponse, which ties this request to the reply shape it expects. The
 * five tagged properties form the whole body, and MsgPackSerializer turns them into bytes each
 * time Serialized is read.
 */
using System;
using MsgPack;

namespace Galvezo.Network.Rpc {
    public class CastGashaRequest : WebAPIRequest<CastGashaResponse> {
        [Galvezo.Network.MsgPack.SerializeInfo("Id")]
        public string Id { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("DailyOnceOnly")]
        public bool DailyOnceOnly { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("TotalCastCount")]
        public int TotalCastCount { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("SpecialLotCount")]
        public int SpecialLotCount { get; set; }
        [Galvezo.Network.MsgPack.SerializeInfo("Currency")]
        public GashaCurrency Currency { get; set; }

        public override string Uri {
        	get {
        		return "/cast_gasha";
        	}
        }
        public override HTTPMethod Method {
            get {
                return HTTPMethod.Post;
            }
        }
        /// <summary>
        /// A new byte array is built on every read, so property changes made between reads appear
        /// in the next body.
        /// </summary>
        public override byte[] Serialized {
        	get {
                return Galvezo.Network.MsgPack.MsgPackSerializer.Serialize(this);
        	}
        }
    }
}
