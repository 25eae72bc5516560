/*
 * Defines the web API call posted to "/add_lobby_player": the request body is a MessagePack map of
 * its four keyed properties, and the reply wraps an empty data object under the "response" key.
 */
using System.Collections.Generic;
using SolteRex;

using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc {
  
    public class AddLobbyPlayerRequest : WebAPIRequest<AddLobbyPlayerResponse> {
      
      [SerializeInfo("ServerId", false)]
      public string ServerId { get; set; }
      [SerializeInfo("Port", false)]
      public int Port { get; set; }
      [SerializeInfo("PlayerId", false)]
      public int PlayerId { get; set; }
      /// <summary>
      /// Not optional, so a null list is still sent, as nil.
      /// </summary>
      [SerializeInfo("JoiningPlayerIds", false)]
      public List<int> JoiningPlayerIds { get; set; }
      public override string Uri {
        get {
          return "/add_lobby_player";
        }
      }

      public override HTTPMethod Method {
        get {
          return HTTPMethod.Post;
        }
      }

      public override byte[] Serialized {
        get {
          return MsgPackSerializer.Serialize(this);
        }
      }
    }

    /// <summary>
    /// Has no marked properties, so reading it creates an empty instance and skips every key in the
    /// data.
    /// </summary>
    public class AddLobbyPlayerResponseData {
    }

    public class AddLobbyPlayerResponse {
      
      [SerializeInfo("response", false)]
      public AddLobbyPlayerResponseData response { get; set; }
    } 
}
