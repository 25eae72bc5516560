/*
 * GET call to /get_chat_notification_settings, answered by GetChatNotificationSettingsResponse;
 * having no fields, it sends a fixed one-byte body.
 */
using Galvezo.Network.MsgPack;
using System;

namespace Galvezo.Network.Rpc
{
	public class GetChatNotificationSettingsRequest : WebAPIRequest<GetChatNotificationSettingsResponse>
	{
		public override string Uri { get { return "/get_chat_notification_settings"; } }
		public override HTTPMethod Method { get { return HTTPMethod.Get; } }
		public override byte[] Serialized { get { return new byte[] { 0xC0 }; } }
	}
}
