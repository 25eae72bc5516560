/*
 * Wraps the release-character reply body under the lowercase "response" key.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class ReleaseCharacterResponse
    {
        public ReleaseCharacterResponse()
        {
        }


        [SerializeInfo("response", false)]
        public ReleaseCharacterResponseData response
        {
            get;
            set;
        }
    }


}
