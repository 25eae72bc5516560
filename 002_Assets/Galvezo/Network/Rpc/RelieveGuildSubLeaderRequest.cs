/*
 * POSTs the integer RelievedPlayerId to "/relieve_guild_sub_leader" as a MsgPack body. The reply
 * type is RelieveGuildSubLeaderResponse.
 */
namespace Galvezo.Network.Rpc
{
    using System;
    using Galvezo.Network.MsgPack;


    public class RelieveGuildSubLeaderRequest : WebAPIRequest<RelieveGuildSubLeaderResponse>
    {
        public RelieveGuildSubLeaderRequest()
        {
        }


        [SerializeInfo("RelievedPlayerId", false)]
        public int RelievedPlayerId
        {
            get;
            set;
        }


		public override string Uri
		{
			get
			{
				return "/relieve_guild_sub_leader";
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
		/// Packs the current id afresh on every read.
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
