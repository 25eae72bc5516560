/*
 * Reply envelope for /finish_skit_quest, wrapping both result flags under "response".
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class FinishSkitQuestResponse
	{
		[SerializeInfo("response", false)]
		public FinishSkitQuestResponseData response
		{
			get;
			set;
		}

	}
}
