/*
 * Payload of the /get_master_version reply: a single Version string.
 */
using Galvezo.Network.MsgPack;
using System;

namespace Galvezo.Network.Rpc
{
	public class GetMasterVersionResponseData
	{
		[SerializeInfo("Version", false)]
		public string Version { get; set; }
	}
}
