/*
 * Declares the lobby's messaging contract, with the same shape as the Action interfaces but a
 * smaller set of sends and events, typed by the delegates in SolteRex.Lobby. The interface names
 * match those in SolteRex.Action, so a file importing both namespaces must qualify IHandset,
 * ISender and IReceiver; otherwise ambiguous references fail to compile.
 */
using MsgPack;

namespace SolteRex.Lobby
{
	#region Interfaces

	public interface IHandset
	{
		IReceiver Receiver {get;}
	}

	public interface ISender
	{
		int SendMyCharacter(MyCharacter param);
		int SendMoving(Moving param);
		int SendMoveToNpc(MoveToNpc param);
		int SendLoginRequest(LoginRequest param);
		/// <summary>
		/// Unlike the Action sender, this logout request has no default, so the argument must be
		/// passed.
		/// </summary>
		int SendLogoutRequest(LogoutRequest param);
		int SendEnterQuestFromSignboard(EnterQuestFromSignboard param);
	}

	public interface IReceiver
	{
		event DelegateTypeSyncMyCharacter OnRecvSyncMyCharacter;
		event DelegateTypeEarlierOtherCharacters OnRecvEarlierOtherCharacters;
		event DelegateTypeNewCharacter OnRecvNewCharacter;
		event DelegateTypeOtherMoving OnRecvOtherMoving;
		event DelegateTypeForceReposition OnRecvForceReposition;
		event DelegateTypeChangeAuthorizedChat OnRecvChangeAuthorizedChat;
		event DelegateTypeEnterQuest OnRecvEnterQuest;
		event DelegateTypeLeaveQuest OnRecvLeaveQuest;
		event DelegateTypeLoginResult OnRecvLoginResult;
		event DelegateTypeLogoutCharacter OnRecvLogoutCharacter;
		event DelegateTypeUpdateAvatar OnRecvUpdateAvatar;
		event DelegateTypeInvitationSignboards OnRecvInvitationSignboards;
		event DelegateTypeFinishingQuest OnRecvFinishingQuest;
		event DelegateTypeSyncInvitationSignboard OnRecvSyncInvitationSignboard;
		event DelegateTypeChangeNumberOfParticipants OnRecvChangeNumberOfParticipants;
		event DelegateTypeUnjoinableQuest OnRecvUnjoinableQuest;
	}

	#endregion
}
