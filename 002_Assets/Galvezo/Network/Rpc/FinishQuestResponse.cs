/*
 * Reply envelope for /finish_quest; its "response" payload has no fields.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class FinishQuestResponse
	{
		[SerializeInfo("response", false)]
		public FinishQuestResponseData response
		{
			get;
			set;
		}

	}
}
