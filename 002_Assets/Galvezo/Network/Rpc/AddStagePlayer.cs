/*
 * Describes the web API call posted to "/add_stage_player", whose body carries server, port,
 * player and joining player IDs as a MessagePack map; the reply holds only an empty data object.
 */
using System.Collections.Generic;
using SolteRex;

using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc {
  
    public class AddStagePlayerRequest : WebAPIRequest<AddStagePlayerResponse> {
      
      [SerializeInfo("ServerId", false)]
      public string ServerId { get; set; }
      [SerializeInfo("Port", false)]
      public int Port { get; set; }
      [SerializeInfo("PlayerId", false)]
      public int PlayerId { get; set; }
      [SerializeInfo("JoiningPlayerIds", false)]
      public List<int> JoiningPlayerIds { get; set; }
      public override string Uri {
        get {
          return "/add_stage_player";
        }
      }

      public override HTTPMethod Method {
        get {
          return HTTPMethod.Post;
        }
      }

      /// <summary>
      /// Serialized anew on each read, so later property changes are reflected in the body.
      /// </summary>
      public override byte[] Serialized {
        get {
          return MsgPackSerializer.Serialize(this);
        }
      }
    }

    /// <summary>
    /// With no marked properties, any fields the server returns are skipped when read.
    /// </summary>
    public class AddStagePlayerResponseData {
    }

    public class AddStagePlayerResponse {
      
      [SerializeInfo("response", false)]
      public AddStagePlayerResponseData response { get; set; }
    } 
}
