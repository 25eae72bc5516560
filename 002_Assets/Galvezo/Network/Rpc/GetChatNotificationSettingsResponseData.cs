/*
 * Payload holding the ChatNotification list returned under the ChatNotificationSettings key.
 */
using Galvezo.Network.MsgPack;
using System.Collections.Generic;

namespace Galvezo.Network.Rpc
{
	public class GetChatNotificationSettingsResponseData
	{
		[SerializeInfo("ChatNotificationSettings", false)]
		public List<ChatNotification> ChatNotificationSettings { get; set; }
	}
}
