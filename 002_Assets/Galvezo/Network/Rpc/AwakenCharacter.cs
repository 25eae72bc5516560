/*
 * Defines the "/awaken_character" POST call: the request sends a character ID and two piece
 * counts, and the response data brings back a character, a character piece record, a universal
 * piece count and a mission-achieved flag.
 */
using SolteRex;

using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc {
    public class AwakenCharacterRequest : WebAPIRequest<AwakenCharacterResponse> {
      
      /// <summary>
      /// All three fields are non-optional, so each is always written as a key in the request map.
      /// </summary>
      [SerializeInfo("CharacterId", false)]
      public string CharacterId { get; set; }
      [SerializeInfo("UseCharacterPieceCount", false)]
      public int UseCharacterPieceCount { get; set; }
      [SerializeInfo("UseUniversalPieceCount", false)]
      public int UseUniversalPieceCount { get; set; }
      public override string Uri {
        get {
          return "/awaken_character";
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

    public class AwakenCharacterResponseData {
      
      /// <summary>
      /// Keys missing from the reply leave these properties at their defaults, e.g. MissionAchieved
      /// false.
      /// </summary>
      [SerializeInfo("Character", false)]
      public Character Character { get; set; }
      [SerializeInfo("CharacterPiece", false)]
      public ResponseCharacterPiece CharacterPiece { get; set; }
      [SerializeInfo("UniversalPieceCount", false)]
      public int UniversalPieceCount { get; set; }
      [SerializeInfo("MissionAchieved", false)]
      public bool MissionAchieved { get; set; }
    } 
}
