/*
 * Payload of the /get_mission_progresses reply, holding the returned Mission list.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GetMissionProgressesResponseData
	{
		[SerializeInfo("Missions", false)]
		public List<Mission> Missions { get; set; }
	}
}
