/*
 * POSTs a stage removal to "/remove_stage_player": server id, port, player id, two plain boolean
 * flags and a list of joining player ids, packed as MsgPack. The reply type is
 * RemoveStagePlayerResponse.
 */
namespace Galvezo.Network.Rpc
{
    using System;
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class RemoveStagePlayerRequest : WebAPIRequest<RemoveStagePlayerResponse>
    {
        public RemoveStagePlayerRequest()
        {
        }


        [SerializeInfo("ServerId", false)]
        public string ServerId
        {
            get;
            set;
        }

        [SerializeInfo("Port", false)]
        public int Port
        {
            get;
            set;
        }

        [SerializeInfo("PlayerId", false)]
        public int PlayerId
        {
            get;
            set;
        }

        /// <summary>
        /// This is a non-nullable bool, while Location.IsQuestFinished is bool?, so here an unset
        /// flag goes out as false rather than being left out.
        /// </summary>
        [SerializeInfo("IsQuestFinished", false)]
        public bool IsQuestFinished
        {
            get;
            set;
        }

        /// <summary>
        /// Also non-nullable, unlike Location.IsDisconnected, so it defaults to false.
        /// </summary>
        [SerializeInfo("IsDisconnected", false)]
        public bool IsDisconnected
        {
            get;
            set;
        }

        [SerializeInfo("JoiningPlayerIds", false)]
        public List<int> JoiningPlayerIds
        {
            get;
            set;
        }


		public override string Uri
		{
			get
			{
				return "/remove_stage_player";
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
		/// Packs all six properties afresh on every read.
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
