/*
 * Declares lobby-side enums and the delegate types used by the lobby receiver's events, kept
 * separate from the same-named types in SolteRex.Action.
 */
using MsgPack;

namespace SolteRex.Lobby
{
	#region Enumerations

	/// <summary>
	/// This has the same names and values as Action.PlayerClass but is a separate type, so
	/// converting between them needs a cast through int.
	/// </summary>
	public enum PlayerClass
	{
		Warrior,
		Knight,
		Ranger,
	}

	public enum PlayerModelType
	{
		Weapon,
		Armor,
		Face,
		Hair,
		Eye,
	}

	/// <summary>
	/// There are only two values and no aliases here, unlike Action.MovementType, so Start and Move
	/// are not available.
	/// </summary>
	public enum MovementType
	{
		Running,
		Stopping,
	}

	/// <summary>
	/// Numbering differs from Action.LoginResultReason: FailedToAuthLogin is 4 here but 5 there, so
	/// a raw integer must be read with the enum of the namespace that produced it.
	/// </summary>
	public enum LoginResultReason
	{
		None,
		MemberLimited,
		ReloginFailed,
		MultipleLogin,
		FailedToAuthLogin,
	}

	#endregion
	#region Delegates

	/// <summary>
	/// Each delegate takes one lobby message object and returns void; sixteen of them type the
	/// events of the lobby IReceiver.
	/// </summary>
	public delegate void DelegateTypeChangeAuthorizedChat(ChangeAuthorizedChat param);
	public delegate void DelegateTypeChangeNumberOfParticipants(ChangeNumberOfParticipants param);
	public delegate void DelegateTypeEarlierOtherCharacters(EarlierOtherCharacters param);
	public delegate void DelegateTypeEnterQuest(EnterQuest param);
	public delegate void DelegateTypeFinishingQuest(FinishingQuest param);
	public delegate void DelegateTypeForceReposition(ForceReposition param);
	public delegate void DelegateTypeInvitationSignboards(InvitationSignboards param);
	public delegate void DelegateTypeLeaveQuest(LeaveQuest param);
	public delegate void DelegateTypeLoginResult(LoginResult param);
	public delegate void DelegateTypeLogoutCharacter(LogoutCharacter param);
	public delegate void DelegateTypeMultipleLoginDetection(MultipleLoginDetection param);
	public delegate void DelegateTypeNewCharacter(NewCharacter param);
	public delegate void DelegateTypeOtherMoving(OtherMoving param);
	public delegate void DelegateTypeStageCameraSetting(StageCameraSetting param);
	public delegate void DelegateTypeSyncEmojiStamp(SyncEmojiStamp param);
	public delegate void DelegateTypeSyncInvitationSignboard(SyncInvitationSignboard param);
	public delegate void DelegateTypeSyncMyCharacter(SyncMyCharacter param);
	public delegate void DelegateTypeSyncObstacleEmojiStamp(SyncObstacleEmojiStamp param);
	public delegate void DelegateTypeSyncPlayerPosition(SyncPlayerPosition param);
	public delegate void DelegateTypeUnjoinableQuest(UnjoinableQuest param);
	public delegate void DelegateTypeUpdateAvatar(UpdateAvatar param);
	public delegate void DelegateTypeUpdateSetting(UpdateSetting param);

	#endregion
}
