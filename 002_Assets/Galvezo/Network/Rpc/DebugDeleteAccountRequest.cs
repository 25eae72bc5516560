/*
 * Debug call that POSTs a LinkSessionToken string to /debug_delete_account, packed with
 * MsgPackSerializer. Its reply data class is empty, so a successful call returns no payload.
 */
using System;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugDeleteAccountRequest : WebAPIRequest<DebugDeleteAccountResponse>
	{
		[SerializeInfo("LinkSessionToken", false)]
		public string LinkSessionToken
		{
			get;
			set;
		}

		
		public override string Uri
		{
			get
			{
				return "/debug_delete_account";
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

	public class DebugDeleteAccountResponseData
	{
	}
}
