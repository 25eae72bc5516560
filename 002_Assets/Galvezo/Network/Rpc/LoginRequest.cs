/*
 * Defines the login call: a POST to "/login" whose body is this object packed with MsgPack,
 * carrying LinkSessionToken and OsType. Its generic argument ties the reply to LoginResponse.
 */
namespace Galvezo.Network.Rpc
{
    using System;
    using Galvezo.Network.MsgPack;


    public class LoginRequest : WebAPIRequest<LoginResponse>
    {
        public LoginRequest()
        {
        }


        [SerializeInfo("LinkSessionToken", false)]
        public string LinkSessionToken
        {
            get;
            set;
        }

        [SerializeInfo("OsType", false)]
        public string OsType
        {
            get;
            set;
        }


		public override string Uri
		{
			get
			{
				return "/login";
			}
		}

		public override HTTPMethod Method
		{
			get
			{
				return HTTPMethod.Post;
			}
		}

		/// <summary>
		/// Serializes again on every read, so changes made to the properties after construction
		/// appear in the bytes.
		/// </summary>
		public override byte[] Serialized
		{
			get
			{
				return MsgPackSerializer.Serialize(this);
			}
		}
    }


}
