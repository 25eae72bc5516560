// Stand-in for Sharp.Xmpp.Jid: an XMPP address "node@domain/resource" split into its parts.
using System;

namespace Sharp.Xmpp
{
	/// <summary>
	/// Equals and == are not overridden here, unlike Sharp.Xmpp's Jid, so Jids compare by
	/// reference; ChatServer compares lowercased bare strings instead.
	/// </summary>
	public sealed class Jid
	{
		public string Node { get; private set; }
		public string Domain { get; private set; }
		public string Resource { get; private set; }

		public Jid(string jid)
		{
			if (string.IsNullOrEmpty(jid))
				throw new ArgumentNullException("jid");
			var rest = jid;
			var slash = rest.IndexOf('/');
			if (slash >= 0)
			{
				Resource = rest.Substring(slash + 1);
				rest = rest.Substring(0, slash);
			}
			var at = rest.IndexOf('@');
			if (at >= 0)
			{
				Node = rest.Substring(0, at);
				rest = rest.Substring(at + 1);
			}
			if (rest.Length == 0)
				throw new ArgumentException("The domain of the jid is empty: " + jid);
			Domain = rest;
		}

		internal Jid(string domain, string node, string resource)
		{
			Domain = domain;
			Node = node;
			Resource = resource;
		}

		internal Jid Bare { get { return new Jid(Domain, Node, null); } }

		public override string ToString()
		{
			var s = string.IsNullOrEmpty(Node) ? Domain : Node + "@" + Domain;
			return string.IsNullOrEmpty(Resource) ? s : s + "/" + Resource;
		}
	}
}
