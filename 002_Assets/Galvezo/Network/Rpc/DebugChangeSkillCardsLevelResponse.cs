/*
 * Reply envelope for the skill-card level debug call; "response" holds an empty data object.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class DebugChangeSkillCardsLevelResponse
	{
		[SerializeInfo("response", false)]
		public DebugChangeSkillCardsLevelResponseData response
		{
			get;
			set;
		}

	}
}
