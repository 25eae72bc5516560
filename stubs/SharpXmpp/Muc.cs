// Stand-in for Sharp.Xmpp.Extensions (multi-user chat and direct invitations): invitation and room presence events.
using System;
using System.Collections.Generic;

namespace Sharp.Xmpp.Extensions
{
	public enum MucStatusType
	{
		Unknown,
		SelfPresence,
		Kick,
		Ban,
		RemovedAffiliationChange,
		RemovedMembersOnly,
		RemovedShutdown
	}

	public class Occupant
	{
		// 部屋の中の人物。GroupJid はこのフォークでは本人のJid(node@domain/resource)
		public Jid GroupJid { get; private set; }

		internal Occupant(Jid groupJid)
		{
			GroupJid = groupJid;
		}
	}

	public class GroupPresenceEventArgs : EventArgs
	{
		public Occupant Person { get; private set; }
		public IEnumerable<MucStatusType> Statuses { get; private set; }

		internal GroupPresenceEventArgs(Occupant person, IEnumerable<MucStatusType> statuses)
		{
			Person = person;
			Statuses = statuses;
		}
	}

	public class DirectInviteEventArgs : EventArgs
	{
		public Jid ChatRoom { get; private set; }

		internal DirectInviteEventArgs(Jid chatRoom)
		{
			ChatRoom = chatRoom;
		}
	}
}
