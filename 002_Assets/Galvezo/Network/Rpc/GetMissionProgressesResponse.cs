/*
 * Reply envelope for /get_mission_progresses; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetMissionProgressesResponse
	{
		[SerializeInfo("response", false)]
		public GetMissionProgressesResponseData response { get; set; }
	}
}
