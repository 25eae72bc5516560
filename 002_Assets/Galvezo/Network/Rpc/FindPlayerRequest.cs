/*
 * Looks up a player by account code. The AccountCode string is POSTed to /find_player as a
 * MsgPackSerializer-packed body, and the reply data exposes the match as a single Player object.
 */
using System;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class FindPlayerRequest : WebAPIRequest<FindPlayerResponse>
	{
		[SerializeInfo("AccountCode", false)]
		public string AccountCode
		{
			get;
			set;
		}

		
		public override string Uri
		{
			get
			{
				return "/find_player";
			}
		}
		public override HTTPMethod Method
		{
			get
			{
				return HTTPMethod.Post;
			}
		}
		public override Byte[] Serialized
		{
			get
			{
				return MsgPackSerializer.Serialize(this);
			}
		}
	}

	public class FindPlayerResponseData
	{
		[SerializeInfo("Player", false)]
		public Player Player
		{
			get;
			set;
		}

	}
}
