/*
 * Wraps the login reply payload under the lowercase "response" key.
 */
namespace Galvezo.Network.Rpc
{
    using Galvezo.Network.MsgPack;


    public class LoginResponse
    {
        public LoginResponse()
        {
        }


        [SerializeInfo("response", false)]
        public LoginResponseData response
        {
            get;
            set;
        }
    }


}
