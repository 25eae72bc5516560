/*
 * Payload holding an AffiliatedGuild, unlike the plain Guild in GetGuildDetailResponseData.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetMyGuildDetailResponseData
	{
		[SerializeInfo("Guild", false)]
		public AffiliatedGuild Guild { get; set; }
	}
}
