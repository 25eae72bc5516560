/*
 * Declares the messaging contract for the action code. ISender has one method per outgoing message
 * kind, each taking that message object and returning an int. IReceiver raises one event per
 * incoming message kind, typed by the delegates declared in the Action namespace. IHandset hands
 * out only the receiver, so holders of an IHandset can subscribe to incoming messages but get no
 * sender from it. Handlers attach with += and detach with -=, and a handler only sees messages
 * raised while it is attached.
 */
using System;
using MsgPack;

namespace SolteRex.Action
{
	#region Interfaces

	public interface IHandset
	{
		/// <summary>
		/// This property is read-only, and subscribers attach to whatever instance it returns. If
		/// an implementation later returns a different object, earlier subscriptions stay on the
		/// old one.
		/// </summary>
		IReceiver Receiver {get;}
	}

	/// <summary>
	/// Every send takes the message object for its kind. The int result goes back to the caller,
	/// and its meaning is set by the implementing class.
	/// </summary>
	public interface ISender
	{
		int SendMyCharacter(MyCharacter param);
		int SendMoving(Moving param);
		int SendDebugCommand(DebugCommand param);
		/// <summary>
		/// The = null default here and on three other methods lets callers omit the message, so
		/// implementations must accept null. C# takes the default from the type the call is made
		/// through, so a call through a class that declares a different default gets that one
		/// instead.
		/// </summary>
		int SendLoadCompleteNotification(LoadCompleteNotification param = null);
		int SendCompleteAutoCharacterChanging(CompleteAutoCharacterChanging param = null);
		int SendChangePlayerCharacter(ChangePlayerCharacter param);
		int SendLoginRequest(LoginRequest param);
		/// <summary>
		/// The argument is optional here, while SolteRex.Lobby.ISender.SendLogoutRequest requires
		/// it.
		/// </summary>
		int SendLogoutRequest(LogoutRequest param = null);
		int SendPlayerAttack(PlayerAttack param);
		int SendCompleteClientPlayerWarp(CompleteClientPlayerWarp param = null);
		int SendPlayerWaza(PlayerWaza param);
		int SendBlowStartedByClient(BlowStartedByClient param);
		int SendBlowFinishedByClient(BlowFinishedByClient param);
		int SendSkillCancelRequest(SkillCancelRequest param);
		int SendEmojiStamp(EmojiStamp param);
	}

	/// <summary>
	/// Each event has one of the Action delegate types, so a handler takes the matching message
	/// object and returns void. The receiver keeps a reference to each handler's target, so
	/// subscribing objects stay reachable until they unsubscribe.
	/// </summary>
	public interface IReceiver
	{
		/// <summary>
		/// When implemented as a field-like event, an event with no subscribers is null inside the
		/// implementing class, so raising code there must check for null before invoking it.
		/// </summary>
		event DelegateTypeChangeAura OnRecvChangeAura;
		event DelegateTypeCharacterNormalAttackSpeedChanged OnRecvCharacterNormalAttackSpeedChanged;
		event DelegateTypeCharacterRunSpeedChanged OnRecvCharacterRunSpeedChanged;
		event DelegateTypeCharacterImmune OnRecvCharacterImmune;
		event DelegateTypeShowApDamageText OnRecvShowApDamageText;
		event DelegateTypeShowDamageText OnRecvShowDamageText;
		event DelegateTypeSyncMyCharacter OnRecvSyncMyCharacter;
		event DelegateTypeEarlierOtherCharacters OnRecvEarlierOtherCharacters;
		event DelegateTypeNewCharacter OnRecvNewCharacter;
		event DelegateTypeOtherMoving OnRecvOtherMoving;
		event DelegateTypeReplyDebugCommand OnRecvReplyDebugCommand;
		event DelegateTypeErrorMessage OnRecvErrorMessage;
		event DelegateTypeVisibleEnemyTarget OnRecvVisibleEnemyTarget;
		event DelegateTypeBarrierHpChanged OnRecvBarrierHpChanged;
		event DelegateTypeStartingEnchant OnRecvStartingEnchant;
		event DelegateTypeActivateEnchant OnRecvActivateEnchant;
		event DelegateTypeInactivateEnchant OnRecvInactivateEnchant;
		event DelegateTypeFinishingEnchant OnRecvFinishingEnchant;
		event DelegateTypeExistingEnchants OnRecvExistingEnchants;
		event DelegateTypeSpecialHitEffect OnRecvSpecialHitEffect;
		event DelegateTypeEnchantReactionEffect OnRecvEnchantReactionEffect;
		event DelegateTypeStartFullResistible OnRecvStartFullResistible;
		event DelegateTypeEndFullResistible OnRecvEndFullResistible;
		event DelegateTypeTimeLimitEnchantCount OnRecvTimeLimitEnchantCount;
		event DelegateTypeEnemySpawned OnRecvEnemySpawned;
		event DelegateTypeEnemyMoved OnRecvEnemyMoved;
		event DelegateTypeEnemyKilled OnRecvEnemyKilled;
		event DelegateTypeHitPlayerSkill OnRecvHitPlayerSkill;
		event DelegateTypeChangeEnemyHitPoint OnRecvChangeEnemyHitPoint;
		event DelegateTypeChangeEnemyTargets OnRecvChangeEnemyTargets;
		event DelegateTypePlayBattleSkit OnRecvPlayBattleSkit;
		event DelegateTypeCancelBattleSkit OnRecvCancelBattleSkit;
		event DelegateTypeChangeBgm OnRecvChangeBgm;
		event DelegateTypePresentationCameraActivation OnRecvPresentationCameraActivation;
		event DelegateTypeStageCameraSetting OnRecvStageCameraSetting;
		event DelegateTypeCountDownObjectNotification OnRecvCountDownObjectNotification;
		event DelegateTypePlayDirection OnRecvPlayDirection;
		event DelegateTypeDropNotification OnRecvDropNotification;
		event DelegateTypeEnableWayPoint OnRecvEnableWayPoint;
		event DelegateTypeNextWayPoint OnRecvNextWayPoint;
		event DelegateTypeDisableWayPoint OnRecvDisableWayPoint;
		event DelegateTypeQuestStartPerformanceNotification OnRecvQuestStartPerformanceNotification;
		event DelegateTypeSceneTranslationNotification OnRecvSceneTranslationNotification;
		event DelegateTypeDisplayTimerObjectNotification OnRecvDisplayTimerObjectNotification;
		event DelegateTypeEnableUiPointing OnRecvEnableUiPointing;
		event DelegateTypeDisableUiPointing OnRecvDisableUiPointing;
		event DelegateTypeObstacleSpawned OnRecvObstacleSpawned;
		event DelegateTypeChangeObstacleHitPoint OnRecvChangeObstacleHitPoint;
		event DelegateTypeObstacleDestroyed OnRecvObstacleDestroyed;
		event DelegateTypeCancelPlayerWaza OnRecvCancelPlayerWaza;
		event DelegateTypeChangeHitPoint OnRecvChangeHitPoint;
		event DelegateTypeChangeNormalAttack OnRecvChangeNormalAttack;
		event DelegateTypeSyncOtherPlayerCharacter OnRecvSyncOtherPlayerCharacter;
		event DelegateTypeChangeSkillCoolDown OnRecvChangeSkillCoolDown;
		event DelegateTypeChangeSpecialSkill OnRecvChangeSpecialSkill;
		event DelegateTypeChangeWaitingRecovery OnRecvChangeWaitingRecovery;
		event DelegateTypeHitEnemySkill OnRecvHitEnemySkill;
		event DelegateTypeLoginResult OnRecvLoginResult;
		event DelegateTypeLogoutCharacter OnRecvLogoutCharacter;
		event DelegateTypeSyncPlayerAttack OnRecvSyncPlayerAttack;
		event DelegateTypePlayerCharacterDown OnRecvPlayerCharacterDown;
		event DelegateTypePlayerReturnToBattle OnRecvPlayerReturnToBattle;
		event DelegateTypeWarp OnRecvWarp;
		event DelegateTypeSyncPlayerWaza OnRecvSyncPlayerWaza;
		event DelegateTypePvPFinished OnRecvPvPFinished;
		event DelegateTypePvPStart OnRecvPvPStart;
		event DelegateTypeQuestFinishNotification OnRecvQuestFinishNotification;
		event DelegateTypeCompleteToCalculateQuestResult OnRecvCompleteToCalculateQuestResult;
		event DelegateTypeStartQuestTimer OnRecvStartQuestTimer;
		event DelegateTypeSyncQuestElapsedTime OnRecvSyncQuestElapsedTime;
		event DelegateTypeSyncBlow OnRecvSyncBlow;
		event DelegateTypeCancelBlow OnRecvCancelBlow;
		event DelegateTypeCancelEnemySkill OnRecvCancelEnemySkill;
		event DelegateTypeCancelSkillService OnRecvCancelSkillService;
		event DelegateTypeFluctuatingCooldownNotification OnRecvFluctuatingCooldownNotification;
		event DelegateTypeHitStopNotification OnRecvHitStopNotification;
		event DelegateTypeImpactShakeNotification OnRecvImpactShakeNotification;
		event DelegateTypeShowPredictive OnRecvShowPredictive;
		event DelegateTypeStayingStraightMoving OnRecvStayingStraightMoving;
		event DelegateTypeSyncEmojiStamp OnRecvSyncEmojiStamp;
		event DelegateTypeSyncObstacleEmojiStamp OnRecvSyncObstacleEmojiStamp;
		event DelegateTypeSyncEnemyEmojiStamp OnRecvSyncEnemyEmojiStamp;
		event DelegateTypeTelopMessage OnRecvTelopMessage;
	}

	#endregion
}
