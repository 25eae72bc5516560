/*
 * Debug call that POSTs a list of LimitBreakingMaterial entries to
 * /debug_change_limit_breaking_materials. The list is packed along with the rest of the object by
 * MsgPackSerializer, and the reply data class has no members.
 */
using System;
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugChangeLimitBreakingMaterialsRequest : WebAPIRequest<DebugChangeLimitBreakingMaterialsResponse>
	{
		[SerializeInfo("Materials", false)]
		public List<LimitBreakingMaterial> Materials
		{
			get;
			set;
		}

		
		public override string Uri
		{
			get
			{
				return "/debug_change_limit_breaking_materials";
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

	public class DebugChangeLimitBreakingMaterialsResponseData
	{
	}
}
