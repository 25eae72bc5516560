/*
 * Declares no members, so a nomination reply deserializes into an empty object.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class NominateGuildSubLeaderResponseData
    {
        public NominateGuildSubLeaderResponseData()
        {
        }
    }


}
