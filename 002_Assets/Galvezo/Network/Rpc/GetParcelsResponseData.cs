/*
 * Payload of the /get_parcels reply: two counts, TotalCount and BadgeCount, plus the returned
 * Parcel list.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GetParcelsResponseData
	{
		[SerializeInfo("TotalCount", false)]
		public int TotalCount { get; set; }
		[SerializeInfo("BadgeCount", false)]
		public int BadgeCount { get; set; }
		[SerializeInfo("Parcels", false)]
		public List<Parcel> Parcels { get; set; }
	}
}
