/*
 * Payload of the /get_player_info reply, bundling PlayerId, Gold and ParcelCount with a GemBag, a
 * GStone, two material lists and a SimpleGuild, each under its own key.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GetPlayerInfoResponseData
	{
		[SerializeInfo("PlayerId", false)]
		public int PlayerId { get; set; }
		[SerializeInfo("Gold", false)]
		public int Gold { get; set; }
		[SerializeInfo("ParcelCount", false)]
		public int ParcelCount { get; set; }
		/// <summary>
		/// GemBag has its own value equality through GemBag.EqualsValue, so two snapshots can be
		/// compared by free gem count.
		/// </summary>
		[SerializeInfo("GemBag", false)]
		public GemBag GemBag { get; set; }
		[SerializeInfo("GStone", false)]
		public GStone GStone { get; set; }
		[SerializeInfo("StrengtheningMaterials", false)]
		public List<StrengtheningMaterial> StrengtheningMaterials { get; set; }
		[SerializeInfo("LimitBreakingMaterials", false)]
		public List<LimitBreakingMaterial> LimitBreakingMaterials { get; set; }
		[SerializeInfo("Guild", false)]
		public SimpleGuild Guild { get; set; }
	}
}
