// Stand-in for Sharp.Xmpp.Im (Message, MessageType, MessageEventArgs, ErrorEventArgs): the instant-messaging types the chat reads.
using System;

namespace Sharp.Xmpp.Im
{
	public enum MessageType
	{
		Normal,
		Headline,
		Chat,
		Groupchat,
		Error
	}

	public class Message
	{
		public string Id { get; private set; }
		public Jid From { get; private set; }
		public Jid To { get; private set; }
		public MessageType Type { get; private set; }
		public string Body { get; private set; }
		public DateTime Timestamp { get; private set; }

		/// <summary>
		/// Internal here, unlike Sharp.Xmpp, whose Message has public constructors, so only
		/// ChatServer builds messages.
		/// </summary>
		internal Message(string id, Jid from, Jid to, string body, MessageType type, DateTime timestamp)
		{
			Id = id;
			From = from;
			To = to;
			Body = body;
			Type = type;
			Timestamp = timestamp;
		}
	}

	public class MessageEventArgs : EventArgs
	{
		public Jid Jid { get; private set; }
		public Message Message { get; private set; }

		internal MessageEventArgs(Jid jid, Message message)
		{
			Jid = jid;
			Message = message;
		}
	}

	public class ErrorEventArgs : EventArgs
	{
		public string Reason { get; private set; }

		internal ErrorEventArgs(string reason)
		{
			Reason = reason;
		}
	}
}
