/*
 * Reply envelope for /get_characters; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetCharactersResponse
	{
		[SerializeInfo("response", false)]
		public GetCharactersResponseData response { get; set; }
	}
}
