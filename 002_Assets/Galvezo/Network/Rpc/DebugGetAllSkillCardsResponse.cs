/*
 * Reply envelope for /debug_get_all_skill_cards; its "response" payload has no fields.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugGetAllSkillCardsResponse
	{
		[SerializeInfo("response", false)]
		public DebugGetAllSkillCardsResponseData response
		{
			get;
			set;
		}

	}
}
