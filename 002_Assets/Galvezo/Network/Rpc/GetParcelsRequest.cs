/*
 * POST to /get_parcels sending Count, Page and BeforeAt, answered by GetParcelsResponse.
 */
using Galvezo.Network.MsgPack;
using System;

namespace Galvezo.Network.Rpc
{
	public class GetParcelsRequest : WebAPIRequest<GetParcelsResponse>
	{
		[SerializeInfo("Count", false)]
		public int Count { get; set; }
		[SerializeInfo("Page", false)]
		public int Page { get; set; }
		[SerializeInfo("BeforeAt", false)]
		public long BeforeAt { get; set; }
		public override string Uri { get { return "/get_parcels"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Post; } }
		/// <summary>
		/// The body is rebuilt from the current field values on each read, so set all three first;
		/// any left unset is sent as 0.
		/// </summary>
		public override byte[] Serialized { get { return MsgPackSerializer.Serialize(this); } }
	}
}
