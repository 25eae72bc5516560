/*
 * GET call to /get_mission_progresses, answered by GetMissionProgressesResponse; having no fields,
 * it sends a fixed one-byte body.
 */
using Galvezo.Network.MsgPack;
using System;

namespace Galvezo.Network.Rpc
{
	public class GetMissionProgressesRequest : WebAPIRequest<GetMissionProgressesResponse>
	{
		public override string Uri { get { return "/get_mission_progresses"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Get; } }
		public override byte[] Serialized { get { return new byte[] { 0xC0 }; } }
	}
}
