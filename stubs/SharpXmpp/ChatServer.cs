// Stand-in for the game's XMPP chat server (Jabber + multi-user chat): one in-memory server per host:port, shared by every XmppClient in the process. Server stand-ins call Invite/Kick the way the game server drives the real one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Sharp.Xmpp.Client;
using Sharp.Xmpp.Extensions;
using Sharp.Xmpp.Im;

namespace Sharp.Xmpp.Server
{
	public sealed class ChatServer
	{
		const int HistorySize = 20;

		sealed class Session
		{
			internal XmppClient Client;
			internal Jid Jid;
		}

		sealed class Room
		{
			internal Jid Address;
			internal readonly Dictionary<XmppClient, string> Occupants = new Dictionary<XmppClient, string>();
			internal readonly List<Im.Message> History = new List<Im.Message>();
		}

		static readonly Dictionary<string, ChatServer> servers = new Dictionary<string, ChatServer>();
		static int lastId;

		readonly object gate = new object();
		readonly List<Session> sessions = new List<Session>();
		readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

		// host:port ごとのサーバーを取得(なければ立てる)
		public static ChatServer Get(string host, int port = 5222)
		{
			var key = host.ToLowerInvariant() + ":" + port;
			lock (servers)
			{
				ChatServer server;
				if (!servers.TryGetValue(key, out server))
				{
					server = new ChatServer();
					servers.Add(key, server);
				}
				return server;
			}
		}

		// サーバー側からルームへ招待する(エリアチャットなど)
		public void Invite(string roomJid, string userJid)
		{
			var room = new Jid(roomJid).Bare;
			var user = Key(new Jid(userJid));
			lock (gate)
			{
				foreach (var s in sessions.Where(x => Key(x.Jid) == user))
					s.Client.PostInvite(room);
			}
		}

		// サーバー側からルームの参加者を退室させる
		public void Kick(string roomJid, string userJid)
		{
			var user = Key(new Jid(userJid));
			lock (gate)
			{
				Room room;
				if (!rooms.TryGetValue(Key(new Jid(roomJid)), out room)) return;
				var kicked = sessions.Where(x => Key(x.Jid) == user && room.Occupants.ContainsKey(x.Client)).ToList();
				foreach (var s in kicked)
				{
					var receivers = room.Occupants.Keys.ToList();
					room.Occupants.Remove(s.Client);
					foreach (var c in receivers)
						c.PostGroupPresence(s.Jid, new[] { MucStatusType.Kick });
				}
			}
		}

		/// <summary>
		/// The password is ignored and the resource is always "r" plus a counter, unlike a real
		/// XMPP server, which authenticates the login and may keep a resource the client asks for.
		/// </summary>
		internal Jid Login(XmppClient client, string node, string domain, string password)
		{
			var jid = new Jid(domain, node, "r" + Interlocked.Increment(ref lastId));
			lock (gate) sessions.Add(new Session { Client = client, Jid = jid });
			return jid;
		}

		internal void Logout(XmppClient client)
		{
			lock (gate)
			{
				sessions.RemoveAll(x => x.Client == client);
				foreach (var room in rooms.Values.Where(x => x.Occupants.ContainsKey(client)).ToList())
					Leave(room, client);
			}
		}

		internal void Join(XmppClient client, Jid address, string nick)
		{
			lock (gate)
			{
				var key = Key(address);
				Room room;
				if (!rooms.TryGetValue(key, out room))
				{
					room = new Room { Address = address.Bare };
					rooms.Add(key, room);
				}
				if (room.Occupants.ContainsKey(client)) return;
				room.Occupants[client] = nick;
				var person = JidOf(client);
				// Only the other occupants hear of the newcomer: unlike an XEP-0045 service, the
				// joiner gets neither its own presence nor the presence of those already in the
				// room.
				foreach (var c in room.Occupants.Keys.Where(x => x != client))
					c.PostGroupPresence(person, new MucStatusType[0]);
				// 入室時は直近の発言を履歴として送る
				foreach (var m in room.History)
					client.PostMessage(m.From, m);
			}
		}

		internal void Send(XmppClient client, Jid to, string body, MessageType type)
		{
			lock (gate)
			{
				var id = "m" + Interlocked.Increment(ref lastId);
				if (type == MessageType.Groupchat)
				{
					Room room;
					if (!rooms.TryGetValue(Key(to), out room) || !room.Occupants.ContainsKey(client))
					{
						client.PostError("not-acceptable: not an occupant of " + to);
						return;
					}
					var from = new Jid(room.Address.Domain, room.Address.Node, room.Occupants[client]);
					var message = new Im.Message(id, from, room.Address, body, type, DateTime.Now);
					room.History.Add(message);
					if (room.History.Count > HistorySize) room.History.RemoveAt(0);
					foreach (var c in room.Occupants.Keys)
						c.PostMessage(from, message);
				}
				else
				{
					var sender = JidOf(client);
					var message = new Im.Message(id, sender, to, body, type, DateTime.Now);
					// The resource of "to" is dropped, so every session of that user gets the
					// message even when a full JID names one, unlike RFC 6121 routing to that
					// resource.
					var user = Key(to);
					foreach (var s in sessions.Where(x => Key(x.Jid) == user))
						s.Client.PostMessage(sender, message);
				}
			}
		}

		void Leave(Room room, XmppClient client)
		{
			var person = JidOf(client) ?? new Jid(room.Address.Domain, room.Address.Node, room.Occupants[client]);
			room.Occupants.Remove(client);
			foreach (var c in room.Occupants.Keys)
				c.PostGroupPresence(person, new MucStatusType[0]);
		}

		Jid JidOf(XmppClient client)
		{
			var s = sessions.FirstOrDefault(x => x.Client == client);
			return s != null ? s.Jid : client.Jid;
		}

		static string Key(Jid jid)
		{
			return jid.Bare.ToString().ToLowerInvariant();
		}
	}
}
