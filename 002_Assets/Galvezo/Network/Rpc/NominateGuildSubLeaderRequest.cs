/*
 * Asks for a guild player to be made sub-leader by id: a POST to "/nominate_guild_sub_leader" with
 * this object as its MsgPack body. The reply type is NominateGuildSubLeaderResponse.
 */
namespace Galvezo.Network.Rpc
{
    using System;
    using Galvezo.Network.MsgPack;


    public class NominateGuildSubLeaderRequest : WebAPIRequest<NominateGuildSubLeaderResponse>
    {
        public NominateGuildSubLeaderRequest()
        {
        }


        [SerializeInfo("NominatedPlayerId", false)]
        public int NominatedPlayerId
        {
            get;
            set;
        }


		public override string Uri
		{
			get
			{
				return "/nominate_guild_sub_leader";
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
		/// Serialized packs the current property values anew on every read.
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
