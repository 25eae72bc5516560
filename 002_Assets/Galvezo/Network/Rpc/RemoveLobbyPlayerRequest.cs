/*
 * POSTs a lobby removal to "/remove_lobby_player": server id, port, the player's integer id, a
 * LobbyPosition and a list of joining player ids, packed as MsgPack. The reply type is
 * RemoveLobbyPlayerResponse.
 */
namespace Galvezo.Network.Rpc
{
    using System;
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class RemoveLobbyPlayerRequest : WebAPIRequest<RemoveLobbyPlayerResponse>
    {
        public RemoveLobbyPlayerRequest()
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
        /// Sends the LobbyPosition object as a nested value. It is left null unless a caller sets
        /// it.
        /// </summary>
        [SerializeInfo("Position", false)]
        public LobbyPosition Position
        {
            get;
            set;
        }

        /// <summary>
        /// Holds integer player ids. Ids are plain ints here, while ServerId is a string.
        /// </summary>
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
				return "/remove_lobby_player";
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
		/// Serializes every property, including the nested position and the list, each time it is
		/// read.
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
