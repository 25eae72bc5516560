/*
 * Reply envelope for the notification-settings call; its payload sits under the response key.
 */
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
	public class GetChatNotificationSettingsResponse
	{
		[SerializeInfo("response", false)]
		public GetChatNotificationSettingsResponseData response { get; set; }
	}
}
