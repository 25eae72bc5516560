/*
 * Defines the named integer codes and callback signatures shared by the SolteRex.Action code.
 * Members without an explicit value are numbered from 0 in declaration order. Many enums add alias
 * members that reuse an earlier member's value, so both spellings compare equal and convert to the
 * same integer. Each delegate type takes one message object and returns nothing, and IReceiver in
 * this namespace declares its per-message events with them. Several enum names reappear in
 * SolteRex.Lobby as separate types whose values do not always match.
 */
namespace SolteRex.Action
{
	/// <summary>
	/// The ordinal aliases map onto the named levels: First equals TopPriority (0), Second equals
	/// HigherThanEnemy (1) and Third equals LowerThanEnemyAndObstacle (2). Because aliases share
	/// values, ToString on 1 may return either name, so compare values rather than names.
	/// </summary>
	public enum GuideAutoMovePriority
	{
		TopPriority,
		HigherThanEnemy,
		LowerThanEnemyAndObstacle,
		First = TopPriority,
		Second = HigherThanEnemy,
		Third = LowerThanEnemyAndObstacle,
	}

	/// <summary>
	/// The upper-case names are aliases, not extra values: INVALID is Nullification (1) and COUNTER
	/// is Counter (2), so parsing either spelling gives the same value. Enum.Parse matches case by
	/// default, so "reduce" matches neither REDUCE nor Reduction.
	/// </summary>
	public enum EnchantReactionEffectType
	{
		Reduction,
		Nullification,
		Counter,
		REDUCE = Reduction,
		INVALID = Nullification,
		COUNTER = Counter,
	}

	/// <summary>
	/// None (0) has no alias, so default(AutoTargetType) is None, while First is 1 and Second is 2.
	/// </summary>
	public enum AutoTargetType
	{
		None,
		MoreThanEnemy,
		LessThanEnemy,
		First = MoreThanEnemy,
		Second = LessThanEnemy,
	}

	/// <summary>
	/// Each alias points at one base value, and the similar names do not line up: BossAppear is
	/// AdventBossAppearance (4), while BossWaveStart is BossAppearance (2).
	/// </summary>
	public enum DirectionPlayType
	{
		WaveStart,
		WaveEnd,
		BossAppearance,
		Advent,
		AdventBossAppearance,
		WaveInStart = WaveStart,
		WaveOutEnd = WaveEnd,
		BossWaveStart = BossAppearance,
		LastAdvent = Advent,
		BossAppear = AdventBossAppearance,
	}

	/// <summary>
	/// Values run from None (0) through Rare2 (6) in pairs, and inserting a member shifts every
	/// later number.
	/// </summary>
	public enum ItemDropType
	{
		None,
		Normal1,
		Normal2,
		Boss1,
		Boss2,
		Rare1,
		Rare2,
	}

	/// <summary>
	/// None is 0, the value of an unset field. The Lobby enum of the same name numbers its reasons
	/// differently, so MultipleLogin is 6 here but 3 there.
	/// </summary>
	public enum LoginResultReason
	{
		None,
		QuestFinished,
		MemberLimited,
		ReloginFailed,
		FailedToGetPlayerInfo,
		FailedToAuthLogin,
		MultipleLogin,
		NotFound,
		EntryTimeOut,
	}

	/// <summary>
	/// Thirty-one members are numbered 0 to 30 by position; for example, Quest_Clear is 4 and
	/// LoadCompleteTrigger is 30. Several names are lower-case (telop, timer, triggerHub, spawner,
	/// triggerCounter, uiPointing), so case-sensitive parsing of "Telop" fails.
	/// </summary>
	public enum MapRoleType
	{
		None,
		Obstacle,
		WaveSpawner,
		MapControllerAreaSensor,
		Quest_Clear,
		Quest_Failed,
		CharacterWarp,
		Recovery,
		telop,
		RushSpawner,
		PresentationCamera,
		Guide,
		timer,
		SceneTranslation,
		CountDown,
		triggerHub,
		ConditionTrigger,
		JoinLimiter,
		StartPlayerSpawner,
		QuestStartPerformance,
		spawner,
		triggerCounter,
		EnemyKillCounter,
		MapControllerAiChanger,
		SkillInvocation,
		MapControllerBgmChanger,
		MapControllerBattleSkitPlayer,
		MapControllerAiTrigger,
		DirectionPlayer,
		uiPointing,
		LoadCompleteTrigger,
	}

	/// <summary>
	/// MonsterPosition is an alias of Enemy (1), not a fifth value; TargetAbsolute is 3.
	/// </summary>
	public enum TargetType
	{
		Player,
		Enemy,
		Obstacle,
		TargetAbsolute,
		MonsterPosition = Enemy,
	}

	/// <summary>
	/// active is 0, so an unset field reads as active.
	/// </summary>
	public enum ConditionTriggerExpressionType
	{
		active,
		inactive,
	}

	public enum UiPointingIconType
	{
		Tap,
		Flick,
	}

	/// <summary>
	/// default(HpChangingSign) is Plus (0), not Unchanged (2), and Positive is another name for
	/// Plus.
	/// </summary>
	public enum HpChangingSign
	{
		Plus,
		Minus,
		Unchanged,
		Positive = Plus,
	}

	/// <summary>
	/// Success is 0, so an unset result compares equal to Success; NOT_FOUND is 2.
	/// </summary>
	public enum SyncMyCharacterResult
	{
		Success,
		QuestFinished,
		NOT_FOUND,
	}

	/// <summary>
	/// Linear is 0, which is what an unset tween field holds.
	/// </summary>
	public enum PresentationCameraTweenType
	{
		Linear,
		strongEaseInOut,
		strongEaseInOut2,
		easeOutCubic,
	}

	public enum ConditionTriggerOperator
	{
		And,
		Or,
	}

	/// <summary>
	/// This has the same names and values (Warrior 0, Knight 1, Ranger 2) as
	/// SolteRex.Lobby.PlayerClass, but it is a distinct type, so converting between them needs a
	/// cast.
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
	/// Four aliases cover two values: Start and Move equal Running (0), and Stop and Rotation equal
	/// Stopping (1). A switch cannot list both Start and Move as cases, since duplicate constant
	/// labels do not compile.
	/// </summary>
	public enum MovementType
	{
		Running,
		Stopping,
		Start = Running,
		Stop = Stopping,
		Move = Running,
		Rotation = Stopping,
	}

	/// <summary>
	/// Body is an alias of None (0), so a part with no location set reads as Body.
	/// </summary>
	public enum ModelPartsLocation
	{
		None,
		RightHandWeapon,
		LeftHandWeapon,
		Body = None,
		GripRight = RightHandWeapon,
		GripLeft = LeftHandWeapon,
	}

	public enum TelopCategory
	{
		Upper,
		Lower,
	}

	/// <summary>
	/// None is an alias of Center (3), not 0. default(UiPointingType) is therefore
	/// SpecialSkillButton, so a check against None does not catch an unset field.
	/// </summary>
	public enum UiPointingType
	{
		SpecialSkillButton,
		ExchangeCharacterButton2,
		SkillCardSkillButton1,
		Center,
		MainCharacter = SpecialSkillButton,
		SubCharacter = ExchangeCharacterButton2,
		Skill = SkillCardSkillButton1,
		None = Center,
	}

	public enum ContainerType
	{
		None,
		CloseBag,
		TresureBox,
		GoldTresureBox,
		SecretTresureBox,
		ClassEmpiricalValue,
		Money,
		Glitter,
	}

	/// <summary>
	/// Each delegate takes one message object and returns void. A multicast instance calls its
	/// handlers in subscription order, and an exception thrown by one handler stops the handlers
	/// after it.
	/// </summary>
	public delegate void DelegateTypeActivateEnchant(ActivateEnchant param);
	public delegate void DelegateTypeBarrierHpChanged(BarrierHpChanged param);
	public delegate void DelegateTypeCancelBattleSkit(CancelBattleSkit param);
	public delegate void DelegateTypeCancelBlow(CancelBlow param);
	public delegate void DelegateTypeCancelEnemySkill(CancelEnemySkill param);
	public delegate void DelegateTypeCancelPlayerWaza(CancelPlayerWaza param);
	public delegate void DelegateTypeCancelSkillService(CancelSkillService param);
	public delegate void DelegateTypeChangeAura(ChangeAura param);
	public delegate void DelegateTypeChangeBgm(ChangeBgm param);
	public delegate void DelegateTypeChangeEnemyHitPoint(ChangeEnemyHitPoint param);
	public delegate void DelegateTypeChangeEnemyTargets(ChangeEnemyTargets param);
	public delegate void DelegateTypeChangeHitPoint(ChangeHitPoint param);
	public delegate void DelegateTypeChangeJoiningLimit(ChangeJoiningLimit param);
	public delegate void DelegateTypeChangeNormalAttack(ChangeNormalAttack param);
	public delegate void DelegateTypeChangeObstacleHitPoint(ChangeObstacleHitPoint param);
	public delegate void DelegateTypeChangeSkillCoolDown(ChangeSkillCoolDown param);
	public delegate void DelegateTypeChangeSpecialSkill(ChangeSpecialSkill param);
	public delegate void DelegateTypeChangeWaitingRecovery(ChangeWaitingRecovery param);
	public delegate void DelegateTypeCharacterImmune(CharacterImmune param);
	public delegate void DelegateTypeCharacterNormalAttackSpeedChanged(CharacterNormalAttackSpeedChanged param);
	public delegate void DelegateTypeCharacterRunSpeedChanged(CharacterRunSpeedChanged param);
	public delegate void DelegateTypeCompleteToCalculateQuestResult(CompleteToCalculateQuestResult param);
	public delegate void DelegateTypeCountDownObjectNotification(CountDownObjectNotification param);
	public delegate void DelegateTypeDisableUiPointing(DisableUiPointing param);
	public delegate void DelegateTypeDisableWayPoint(DisableWayPoint param);
	public delegate void DelegateTypeDisplayTimerObjectNotification(DisplayTimerObjectNotification param);
	public delegate void DelegateTypeDropNotification(DropNotification param);
	public delegate void DelegateTypeEarlierOtherCharacters(EarlierOtherCharacters param);
	public delegate void DelegateTypeEnableUiPointing(EnableUiPointing param);
	public delegate void DelegateTypeEnableWayPoint(EnableWayPoint param);
	public delegate void DelegateTypeEnchantReactionEffect(EnchantReactionEffect param);
	public delegate void DelegateTypeEndFullResistible(EndFullResistible param);
	public delegate void DelegateTypeEnemyKilled(EnemyKilled param);
	public delegate void DelegateTypeEnemyMoved(EnemyMoved param);
	public delegate void DelegateTypeEnemySpawned(EnemySpawned param);
	public delegate void DelegateTypeErrorMessage(ErrorMessage param);
	public delegate void DelegateTypeExistingEnchants(ExistingEnchants param);
	public delegate void DelegateTypeFinishTimeLimitEnchant(FinishTimeLimitEnchant param);
	public delegate void DelegateTypeFinishingEnchant(FinishingEnchant param);
	public delegate void DelegateTypeFluctuatingCooldownNotification(FluctuatingCooldownNotification param);
	public delegate void DelegateTypeHitEnemySkill(HitEnemySkill param);
	public delegate void DelegateTypeHitPlayerSkill(HitPlayerSkill param);
	public delegate void DelegateTypeHitStopNotification(HitStopNotification param);
	public delegate void DelegateTypeImpactShakeNotification(ImpactShakeNotification param);
	public delegate void DelegateTypeInactivateEnchant(InactivateEnchant param);
	public delegate void DelegateTypeLoginResult(LoginResult param);
	public delegate void DelegateTypeLogoutCharacter(LogoutCharacter param);
	public delegate void DelegateTypeMultipleLoginDetection(MultipleLoginDetection param);
	public delegate void DelegateTypeNewCharacter(NewCharacter param);
	public delegate void DelegateTypeNextWayPoint(NextWayPoint param);
	public delegate void DelegateTypeObstacleDestroyed(ObstacleDestroyed param);
	public delegate void DelegateTypeObstacleSpawned(ObstacleSpawned param);
	public delegate void DelegateTypeOtherMoving(OtherMoving param);
	public delegate void DelegateTypePlayBattleSkit(PlayBattleSkit param);
	public delegate void DelegateTypePlayDirection(PlayDirection param);
	public delegate void DelegateTypePlayerCharacterDown(PlayerCharacterDown param);
	public delegate void DelegateTypePlayerReturnToBattle(PlayerReturnToBattle param);
	public delegate void DelegateTypePresentationCameraActivation(PresentationCameraActivation param);
	public delegate void DelegateTypePvPFinished(PvPFinished param);
	public delegate void DelegateTypePvPStart(PvPStart param);
	public delegate void DelegateTypeQuestFinishNotification(QuestFinishNotification param);
	public delegate void DelegateTypeQuestStartPerformanceNotification(QuestStartPerformanceNotification param);
	public delegate void DelegateTypeReplyDebugCommand(ReplyDebugCommand param);
	public delegate void DelegateTypeSceneTranslationNotification(SceneTranslationNotification param);
	public delegate void DelegateTypeShowApDamageText(ShowApDamageText param);
	public delegate void DelegateTypeShowDamageText(ShowDamageText param);
	public delegate void DelegateTypeShowPredictive(ShowPredictive param);
	public delegate void DelegateTypeSpecialHitEffect(SpecialHitEffect param);
	public delegate void DelegateTypeStageCameraSetting(StageCameraSetting param);
	public delegate void DelegateTypeStartFullResistible(StartFullResistible param);
	public delegate void DelegateTypeStartQuestTimer(StartQuestTimer param);
	public delegate void DelegateTypeStartingEnchant(StartingEnchant param);
	public delegate void DelegateTypeStayingStraightMoving(StayingStraightMoving param);
	public delegate void DelegateTypeSyncBlow(SyncBlow param);
	public delegate void DelegateTypeSyncEmojiStamp(SyncEmojiStamp param);
	public delegate void DelegateTypeSyncEnemyEmojiStamp(SyncEnemyEmojiStamp param);
	public delegate void DelegateTypeSyncMyCharacter(SyncMyCharacter param);
	public delegate void DelegateTypeSyncObstacleEmojiStamp(SyncObstacleEmojiStamp param);
	public delegate void DelegateTypeSyncOtherPlayerCharacter(SyncOtherPlayerCharacter param);
	public delegate void DelegateTypeSyncPlayerAttack(SyncPlayerAttack param);
	public delegate void DelegateTypeSyncPlayerChargeB(SyncPlayerChargeB param);
	public delegate void DelegateTypeSyncPlayerChargeBFinished(SyncPlayerChargeBFinished param);
	public delegate void DelegateTypeSyncPlayerPosition(SyncPlayerPosition param);
	public delegate void DelegateTypeSyncPlayerWaza(SyncPlayerWaza param);
	public delegate void DelegateTypeSyncQuestElapsedTime(SyncQuestElapsedTime param);
	public delegate void DelegateTypeTelopMessage(TelopMessage param);
	public delegate void DelegateTypeTimeLimitEnchantCount(TimeLimitEnchantCount param);
	public delegate void DelegateTypeVisibleEnemyTarget(VisibleEnemyTarget param);
	public delegate void DelegateTypeWarp(Warp param);
}
