/*
 * POSTs a CharacterId string to "/release_character" as a MsgPack body. The reply type is
 * ReleaseCharacterResponse.
 */
namespace Galvezo.Network.Rpc
{
    using System;
    using Galvezo.Network.MsgPack;


    public class ReleaseCharacterRequest : WebAPIRequest<ReleaseCharacterResponse>
    {
        public ReleaseCharacterRequest()
        {
        }


        [SerializeInfo("CharacterId", false)]
        public string CharacterId
        {
            get;
            set;
        }


		public override string Uri
		{
			get
			{
				return "/release_character";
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
		/// Packs CharacterId on every read.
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
