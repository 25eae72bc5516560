/*
 * Reply envelope for /debug_create_skill_cards; its "response" payload has no fields.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugCreateSkillCardsResponse
	{
		[SerializeInfo("response", false)]
		public DebugCreateSkillCardsResponseData response
		{
			get;
			set;
		}

	}
}
