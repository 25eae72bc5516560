// Stand-in for Sharp.Xmpp.Client.XmppClient (the patched fork with DispatchEvents): talks to the in-process ChatServer stand-in; events wait in a queue until the game calls DispatchEvents() on its own thread.
using System;
using System.Collections.Generic;
using System.Net.Security;
using Sharp.Xmpp.Extensions;
using Sharp.Xmpp.Im;
using Sharp.Xmpp.Server;

namespace Sharp.Xmpp.Client
{
	public class XmppClient : IDisposable
	{
		readonly Queue<Action> pending = new Queue<Action>();
		readonly string username;
		readonly string domain;
		readonly int port;
		ChatServer server;

		public string Hostname { get; private set; }
		public string Password { get; private set; }
		public bool Connected { get; private set; }
		public Jid Jid { get; private set; }

		public event EventHandler<MessageEventArgs> Message;
		public event EventHandler<DirectInviteEventArgs> DirectInviteReceived;
		public event EventHandler<GroupPresenceEventArgs> GroupPresenceChanged;
		public event EventHandler<ErrorEventArgs> Error;

		/// <summary>
		/// The tls and validate arguments are ignored in this stub, whereas the real client uses
		/// them for its TLS handshake and certificate check.
		/// </summary>
		public XmppClient(string hostname, string username, string domain, string password, int port = 5222, bool tls = true, RemoteCertificateValidationCallback validate = null)
		{
			if (string.IsNullOrEmpty(hostname)) throw new ArgumentNullException("hostname");
			if (string.IsNullOrEmpty(username)) throw new ArgumentNullException("username");
			Hostname = hostname;
			this.username = username;
			this.domain = string.IsNullOrEmpty(domain) ? hostname : domain;
			Password = password;
			this.port = port;
		}

		public void Connect()
		{
			if (Connected) return;
			server = ChatServer.Get(Hostname, port);
			Jid = server.Login(this, username, domain, Password);
			Connected = true;
		}

		public void JoinRoom(Jid jid, string nickname)
		{
			RequireConnected();
			server.Join(this, jid, nickname);
		}

		/// <summary>
		/// The subject and thread arguments are dropped here, whereas the real client puts them
		/// into the sent message.
		/// </summary>
		public void SendMessage(Jid to, string body, string subject = null, string thread = null, MessageType type = MessageType.Normal)
		{
			RequireConnected();
			server.Send(this, to, body, type);
		}

		// 溜まったイベントを呼び出したスレッドで発火する
		public void DispatchEvents()
		{
			while (true)
			{
				Action next;
				lock (pending)
				{
					if (pending.Count == 0) return;
					next = pending.Dequeue();
				}
				next();
			}
		}

		public void Close()
		{
			if (!Connected) return;
			Connected = false;
			server.Logout(this);
			lock (pending) pending.Clear();
		}

		public void Dispose()
		{
			Close();
		}

		void RequireConnected()
		{
			if (!Connected) throw new InvalidOperationException("Not connected to the XMPP server.");
		}

		void Enqueue(Action action)
		{
			lock (pending) pending.Enqueue(action);
		}

		internal void PostMessage(Jid from, Im.Message message)
		{
			var args = new MessageEventArgs(from, message);
			Enqueue(() => { var h = Message; if (h != null) h(this, args); });
		}

		internal void PostInvite(Jid room)
		{
			var args = new DirectInviteEventArgs(room);
			Enqueue(() => { var h = DirectInviteReceived; if (h != null) h(this, args); });
		}

		internal void PostGroupPresence(Jid person, IEnumerable<MucStatusType> statuses)
		{
			var args = new GroupPresenceEventArgs(new Occupant(person), statuses);
			Enqueue(() => { var h = GroupPresenceChanged; if (h != null) h(this, args); });
		}

		internal void PostError(string reason)
		{
			var args = new ErrorEventArgs(reason);
			Enqueue(() => { var h = Error; if (h != null) h(this, args); });
		}
	}
}
