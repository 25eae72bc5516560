/*
 * Wraps the chat-group reply body under the lowercase "response" key.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class ReadLeftChatGroupResponse
    {
        public ReadLeftChatGroupResponse()
        {
        }


        [SerializeInfo("response", false)]
        public ReadLeftChatGroupResponseData response
        {
            get;
            set;
        }
    }


}
