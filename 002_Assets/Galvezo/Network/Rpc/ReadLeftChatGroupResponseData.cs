/*
 * Declares no members, so this reply deserializes into an empty object.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class ReadLeftChatGroupResponseData
    {
        public ReadLeftChatGroupResponseData()
        {
        }
    }


}
