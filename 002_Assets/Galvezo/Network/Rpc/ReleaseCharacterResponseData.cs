/*
 * Returns a Character and a ResponseCharacterPiece as a pair. Either stays null if the reply omits
 * it.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class ReleaseCharacterResponseData
    {
        public ReleaseCharacterResponseData()
        {
        }


        [SerializeInfo("Character", false)]
        public Character Character
        {
            get;
            set;
        }

        [SerializeInfo("CharacterPiece", false)]
        public ResponseCharacterPiece CharacterPiece
        {
            get;
            set;
        }
    }


}
