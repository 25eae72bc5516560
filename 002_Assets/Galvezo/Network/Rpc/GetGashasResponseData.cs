/*
 * Payload of the /get_gashas reply: the list of Gasha entries.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GetGashasResponseData
	{
		[SerializeInfo("Gashas", false)]
		public List<Gasha> Gashas { get; set; }
	}
}
