/*
 * Debug call that POSTs a list of StrengtheningMaterial entries to
 * /debug_change_strengthening_materials. The list is packed along with the rest of the object by
 * MsgPackSerializer, and the reply data class has no members.
 */
using System;
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugChangeStrengtheningMaterialsRequest : WebAPIRequest<DebugChangeStrengtheningMaterialsResponse>
	{
		[SerializeInfo("Materials", false)]
		public List<StrengtheningMaterial> Materials
		{
			get;
			set;
		}

		
		public override string Uri
		{
			get
			{
				return "/debug_change_strengthening_materials";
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

	public class DebugChangeStrengtheningMaterialsResponseData
	{
	}
}
