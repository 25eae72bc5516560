/*
 * Internal receiver with one OnRecv handler per lobby signboard message. These cover the full
 * signboard set, a single sync, a finishing quest, a participant count change and an unjoinable
 * quest.
 */
namespace Galvezo.Scene.Lobby.Signboard.Syncronizer
{
    internal interface ISignboardSyncronizer
    {
        void OnRecvInvitationSignboards(SolteRex.Lobby.InvitationSignboards param);
        void OnRecvSyncInvitationSignboard(SolteRex.Lobby.SyncInvitationSignboard param);
        void OnRecvFinishingQuest(SolteRex.Lobby.FinishingQuest param);
        void OnRecvChangeNumberOfParcitipants(SolteRex.Lobby.ChangeNumberOfParticipants param);
        void OnRecvUnjoinableQuest(SolteRex.Lobby.UnjoinableQuest param);
    }
}
