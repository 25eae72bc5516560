/*
 * Keeps a local copy of the server's signboard list from lobby messages: a full list replaces it,
 * sync messages append, finishing quest removes the matching ID, and participant changes update a
 * count in place.
 */
using System.Collections.Generic;
using System.Linq;

namespace Galvezo.Scene.Lobby.Signboard.Syncronizer
{
	using SolteRex.Lobby;

	public class EarlierSignboardSyncronizer : ISignboardSyncronizer
	{
		/// <summary>
		/// InvitationSignboard here resolves to the SolteRex.Lobby type imported inside the
		/// namespace, not the signboard view.
		/// </summary>
		List<InvitationSignboard> earlierSignboards = new List<InvitationSignboard>();

		public EarlierSignboardSyncronizer()
		{
		}

		public List<InvitationSignboard> EarlierSignboards
		{
			get
			{
				return earlierSignboards;
			}
		}

		public void OnRecvInvitationSignboards(InvitationSignboards param)
		{
			// Replaces the list, so a list obtained earlier from EarlierSignboards stops receiving
			// updates.
			earlierSignboards = param.signboards.ToList();
		}

		public void OnRecvSyncInvitationSignboard(SyncInvitationSignboard param)
		{
			earlierSignboards.Add(param.signboard);
		}
		
		public void OnRecvFinishingQuest(FinishingQuest param)
		{
			var signboard = earlierSignboards.Find(x => x.signboardID == param.signboardID);
			if (signboard != null)
			{
				earlierSignboards.Remove(signboard);
			}
		}

		public void OnRecvChangeNumberOfParcitipants(ChangeNumberOfParticipants param)
		{
			var signboard = earlierSignboards.Find(x => x.signboardID == param.signboardID);
			if (signboard != null)
			{
				signboard.numberOfParticipants = param.numberOfParticipants;
			}
		}

		public void OnRecvUnjoinableQuest(UnjoinableQuest param)
		{
		}
	}
}
