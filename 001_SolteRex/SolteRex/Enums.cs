/*
 * Plain int enums used by protocol and master-data code. Members without an explicit value are
 * numbered 0, 1, 2 in declaration order, and SkillCategory is the only one that starts at an
 * explicit 1. Alias members that follow reuse an earlier value and add no new ordinal. Because
 * aliases share values, Enum.ToString on such a value may return either name, so compare values
 * rather than names.
 */
namespace SolteRex
{
	// Enums of the SolteRex protocol and master data. Protocol enums are boxed as int,
	// so declaration order is the wire ordinal; the generated clear() sets the first member.
	// Aliases (X = Y) are other spellings callers use for the same value.

	// プレイヤーのスキル種別
	public enum PlayerSkillType
	{
		NormalAttack,
		Special,        // 必殺技 (メインキャラの技)
		Change,         // 交代技
		/// <summary>
		/// Skill1 is 3, so SKILL_CARD_1 + i gives Skill1, Skill2 and Skill3 (3, 4, 5) for i from 0
		/// to 2.
		/// </summary>
		Skill1,         // スキルカード枠 1..3 (SKILL_CARD_1 + i)
		Skill2,
		Skill3,
		Flick,          // 回避
		SpecialSkill,
		LinkSkill,
		NormalSkill,
		Attack,
		Active,
		Break,
		Shooting,
		MiniSkill,
		LastWord,
		Operation,
		Common,
		Unknown,
		Q,
		R,
		F,
		T,
		Y,

		/// <summary>
		/// All aliases below take explicit values. A new member placed after them without a value
		/// would take the last alias plus one, e.g. Dash (6) + 1 = 7, colliding with SpecialSkill.
		/// </summary>
		Normal = NormalAttack,
		AttackSkill_Default = NormalAttack,
		WAZA = Special,
		MAIN = Special,
		Ougi = Special,
		UltimateSkill = Special,
		CHANGE = Change,
		SUB = Change,
		SKILL_CARD_1 = Skill1,
		SUB2 = Skill1,
		SUB3 = Skill2,
		SUB4 = Skill3,
		AVOIDANCE = Flick,
		ROLLING = Flick,
		Dash = Flick,
	}

	// スキルのキャンセル理由
	public enum SkillCancelReason
	{
		SceneRemovement,
		IncongruityWithScene,
		WazaExecute,
		WazaExecuteByOtherPlayer,
		InputSkill,
		Derivation,
		CanceledBySkillUse,
		CanceledBySkillSet,
		CanceledByHit,
		CanceledByMoving,
		CanceledByMap,
		CanceledByMapJump,
		CanceledByOverflow,
		CanceledByUnTargeting,
		OnAttacked,
		Down,
		Stun,
		StanDown,
		AllStanDown,
		StanCancel,
		Blown,
		SkillBlowoff,
		SkillFleeToEdge,
		Logout,
		CharacterExchanged,
		CountRange,
		Died,
		DeadByDamage,
		DeadByEnchant,
		EscapePanel,
		PlayerLeaveEnd,
		RequestPreStart,
		RequestTimeUp,
		RequestAlways,
		MoveSkillFinish,
		MoveSkillDashFinish,
		MoveSkillFeverFinish,
		SkillDestroy,
		ResistForEnemy,
		TutorialReset,
		OTHER,

		InputOtherSkill = Derivation,   // KeepAfterSkillDerivation
		/// <summary>
		/// Several names share Down (15), so a switch can use only one of them as a case label.
		/// </summary>
		KnockDown = Down,
		CanceledByDown = Down,
		DownedCharacter = Down,
		PlayerDown = Down,
		CanceledByStunt = Stun,
		PlayerLoggedOut = Logout,
		ChangeCharacter = CharacterExchanged,
	}

	// 敵味方識別
	public enum IdentificationFriendOrFoe
	{
		NotClassified,
		A,
		B,
		C,
		D,
		E,
		F,
		Enemy,          // エネミー
		Allied,         // 味方NPC
		All,            // 全員と敵対
		Neutral,
		PLAYER_ENEMY,
		FRIEND,

		/// <summary>
		/// Ally resolves to Allied (8) and Indifference to Neutral (10).
		/// </summary>
		Ally = Allied,
		Indifference = Neutral,
	}

	// クエストBGM
	public enum QuestBgmType
	{
		Bgm1,
		CHANGED1,
		CHANGED2,

		/// <summary>
		/// INITIAL equals Bgm1 (0), which is also default(QuestBgmType).
		/// </summary>
		INITIAL = Bgm1,
	}

	// じゃんけんの有利不利
	public enum JankenSuperiority
	{
		/// <summary>
		/// Equality is 0, so an unset value reads as even.
		/// </summary>
		Equality,
		Advantage,
		Disadvantage,
	}

	// エンチャント種別 (先頭17個は Galvezo.Network.Rpc.EnchantCategory と同順)
	public enum EnchantCategory
	{
		DefenseUp,
		Flinch,
		FlinchImmunity,
		FixedAttackHateChange,
		BlowImmunity,
		Inbincibility,
		AttackUp,
		RatioAttackUp,
		ReceivedDamageRatio,
		Stun,
		StunImmunity,
		RunSpeedChange,
		Shield,
		InvokeSkill,
		FluctuatingCooldown,
		ChangeNormalAttackSpeed,
		CounterStun,
		/// <summary>
		/// The shared order noted above ends at CounterStun (16); from Stiffness (17) on, no
		/// ordinal match with that other enum is stated.
		/// </summary>
		Stiffness,
		Paralysis,
		Blow,
		Barrier,
		PerFrameBarrier,
		Growth,
		TimeLimit,
		Heal,
		EvasionUp,
		KakuekiGaugeUp,
		Enchant,
		NormalAttack,
		NormalAttackModification,
		SkillModification,
		TradeSkill,
		TradeSkillInvisibly,
		KAIKETSUKO,
		ENCHANT_TRIGGER,
		RIBOUND,
		AWAKENING_SPECIAL,
		LUCE_AWAKENING,
		HitPointPositiveBasic,
		HitPointPositiveAdvanced,
		AuraPointPositiveBasic,
		AuraPointPositiveAdvanced,
		AttackPositiveBasic,
		AttackPositiveAdvanced,
		DefencePositiveBasic,
		DefencePositiveAdvanced,
		HitPointRecoveryPositiveBasic,
		HitPointRecoveryPositiveAdvanced,
		AuraPointRecoveryPositiveBasic,
		AuraPointRecoveryPositiveAdvanced,
		CriticalRatePositiveBasic,
		CriticalRatePositiveAdvanced,
		MovingSpeedBasic,
		MovingSpeedAdvanced,
	}

	// スキルカードのレアリティ (枠: Bronze=Team_Card_Frame_B, Silver=_A, Gold=_S)
	public enum SkillCardRarity
	{
		B,
		A,
		Gold,
		HR,
		Elite,
		Angel,
		C,

		/// <summary>
		/// Both naming schemes map onto the first three values: Bronze and R are B (0), Silver and
		/// SR are A (1), and SSR is Gold (2).
		/// </summary>
		Bronze = B,
		Silver = A,
		R = B,
		SR = A,
		SSR = Gold,
	}

	// スキルの当たり形状
	public enum SkillHitShapeType
	{
		Rectangle,
		Circle,

		RECTANGLE = Rectangle,
		CIRCLE = Circle,
	}

	// スキルの発動契機
	public enum SkillTrigger
	{
		Character,
		Begin,
		Execute,
		Finishing,
		Derivation,
		FromInput,
		Direct,
		Normal,
		Combo,
		Instant,
		Target,
		Special,
		Released,

		Player = Character,
		Beginning = Begin,
		Derivative = Derivation,
		INPUT = FromInput,
	}

	// 吹き飛ばしの補間
	public enum BlowType
	{
		Acceleration,
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	// ログアウト理由
	public enum LogoutReason
	{
		/// <summary>
		/// None is 0, the default value of a LogoutReason field.
		/// </summary>
		None,
		Exit,
		BackToMyPage,
		ChangeScene,
		Quest,
		TimeLimit,
		Unreachable,
		FailedToConnectServer,
		CANCEL,
		ACTION_PLAYER_KILLED,
		Debug,
		Other,
	}

	// クエスト難易度 (ノーマル / ハード)
	public enum QuestDifficulty
	{
		Normal,
		Hard,

		/// <summary>
		/// Enum.Parse is case-sensitive unless asked otherwise, so these lowercase aliases let
		/// "normal" and "hard" parse to Normal (0) and Hard (1).
		/// </summary>
		normal = Normal,
		hard = Hard,
	}

	// 報酬種別
	public enum RewardType
	{
		Jenny,                          // ジェニー
		Character,                      // キャラクター
		CharacterMaterial,              // かけら
		UniversalCharacterMaterial,     // 万能かけら
		SkillCard,                      // スキルカード
		Enchant,                        // 強化素材
		MarginalBreak,                  // 限界突破素材
		GStone,                         // Gストーン
		GSTONE_PAID,
		Card,
		Gold,
		GachaMedal,
		ActionPointItem,
		SkillStone,
		GokuiMaterial,
		JewelPiece,
		LinkedItem,
		ItemPack,
		USER_ITEM,
		MOVIE,
		STORIES_BOOK,
		TITLE,
		PROFILE_ICON_FRAME,

		/// <summary>
		/// Alternative spellings reuse the primary value; for example, Zeny and Zeni are both Jenny
		/// (0).
		/// </summary>
		Zeny = Jenny,
		Zeni = Jenny,
		CHARACTER = Character,
		Piece = CharacterMaterial,
		CharacterPiece = CharacterMaterial,
		PiecePack = UniversalCharacterMaterial,
		Skill = SkillCard,
		Skillcard = SkillCard,
		SKILL_CARD = SkillCard,
		Material = Enchant,
		PremiumCurrency = GStone,
		premium_gstone = GStone,
	}

	// アイコン種別 (クライアント側のみ)
	public enum IconType
	{
		Character,
		CharacterSmall,
		StampCharacter,
		SkitCharacter,
		SUB_CHARACTER,
		Skill,
		SKILL_CARD,
		SkillcardSmall,
		UnitWaza,
		Material,
		Item,
		Common_Item,
		Background,
		StampNormal,
		StampObstacle,
		StampEquipped,
		Emoji,
		EnemyIcon,
		CommonAlchemist,
		QuestBanner,
		QuestKanban,
		MemoryKanban,
		QuestEnemy,
		QuestIncomple,
		QuestEncourage,
		QuestEventChapterDetail,
		BattleQuest,
		StoryQuest,
		SignboardLimited,
		SignboardRegular,
		ThumbnailLarge,
		ThumbnailLargeUltra,
		GashaBanner,
		KvKv,
		MIRRORB,
		PLANT,
		Soft,

		CharacterMaster = Character,
		Stamp = StampNormal,
		PlayerStamp = StampNormal,
		PLAYER = StampNormal,
		OBSTACLE = StampObstacle,
	}

	// キャラクターのレアリティ (サーバ値 - 1 が序数: Normal=1 ... Extreme=5)
	public enum CharacterRarity
	{
		/// <summary>
		/// Example: a server rarity of 3 maps to 3 - 1 = 2, which is Super, also named THREE_STAR
		/// and R.
		/// </summary>
		Normal,
		Advanced,
		Super,
		Hyper,
		Extreme,

		THREE_STAR = Super,
		FOUR_STAR = Hyper,
		FIVE_STAR = Extreme,
		R = Super,
		SR = Hyper,
		UR = Extreme,
	}

	// 念系統
	public enum NenAttribute
	{
		Strengthen,         // 強化系
		Emission,           // 放出系
		Manipulation,       // 操作系
		Change,             // 変化系
		Materialization,    // 具現化系
		Particularity,      // 特質系
		Unknown,

		/// <summary>
		/// Each alias sits on the primary member with the same ordinal, from 0 to 6, ending with
		/// BALANCE as Unknown (6).
		/// </summary>
		ATTACK = Strengthen,            // CommonIcon_nen_kyou
		DEFENSE = Emission,             // CommonIcon_nen_hou
		SOUL = Manipulation,            // CommonIcon_nen_sou
		TRANSFORM = Change,             // CommonIcon_nen_hen
		STRENGTH = Materialization,     // CommonIcon_nen_gu
		TECHNIC = Particularity,        // CommonIcon_nen_toku
		BALANCE = Unknown,              // CommonIcon_nen_mu
	}

	// じゃんけん属性
	public enum JankenAttribute
	{
		Rock,       // グー
		Scissors,   // チョキ
		Paper,      // パー
		None,

		/// <summary>
		/// Upper-case aliases let upper-case strings parse to the same values, from Rock (0) to
		/// None (3).
		/// </summary>
		STONE = Rock,
		SCISSORS = Scissors,
		PAPER = Paper,
		NONE = None,
	}

	// クエスト種別
	public enum QuestType
	{
		Battle,     // バトル
		Skit,       // スキット
		Event,
	}

	// クエストカテゴリ
	public enum QuestCategory
	{
		Story,          // ストーリー
		Recollection,   // 追憶
		Event,          // イベント
		PvP,
		Debug,          // デバッグ
		Tutorial,
		Limited,
		Normal,
		Special,
		Spot,
		Ultra,
		Battle,

		Main = Story,
		Memory = Recollection,
		MEMORY = Recollection,
		Remain = Recollection,
		General = Normal,
	}

	// クエストのルール
	public enum QuestRule
	{
		Extermination,  // 殲滅
		Collection,     // 収集
		Deterrence,     // 討伐
		Defense,        // 防衛
		Reach,          // 到達
	}

	// スキルカードの分類
	public enum SkillCardClassification
	{
		Equip,      // 装備用
		Level,      // レベル強化用
		Skill,      // スキル強化用
		Party,
		Material,
		LimitBreak,
		LimitBreakSpecial,
		Wild,

		/// <summary>
		/// Normal and レア both resolve to Equip (0), and 超レア resolves to Skill (2); non-ASCII
		/// identifiers are valid C# names.
		/// </summary>
		Equipment = Equip,
		Normal = Equip,   // 通常のカード (装備用): レベル上限は設定から
		レア = Equip,     // 強化のベースになれるカード
		超レア = Skill,   // どのカードのスキルも上げる素材
	}

	// スキルの区間 (Directions の添字)
	public enum SkillTimelineType
	{
		/// <summary>
		/// Used as an index, so Anticipation, Timeline and FollowThrough are 0, 1 and 2; reordering
		/// changes which entry is read.
		/// </summary>
		Anticipation,
		Timeline,
		FollowThrough,
	}

	// スキルの対象 (マスタの文字列を Enum.Parse)
	public enum SkillTarget
	{
		/// <summary>
		/// Enum.Parse matches these names exactly, so renaming a member breaks parsing of master
		/// strings that use the old name.
		/// </summary>
		Enemy,
		Ally,
		Self,
		AllOneself,
		AssistOneself,
		Counter,
	}

	// スキルアクションの分類 (マスタの文字列を Enum.Parse)
	public enum SkillCategory
	{
		/// <summary>
		/// No member is 0, so default(SkillCategory) has no name and ToString gives "0".
		/// </summary>
		Heal = 1,
	}

	// エフェクトの追従 (マスタの文字列を Enum.Parse)
	public enum SkillEffectTracking
	{
		No,
		NoneMove,
		Fix,
	}

	// 攻撃タイプ
	public enum SkillAttackType
	{
		Simple,
		Tackle,
		SideStep,
		Global,
		Ballistic,
		Placement,
		Resource,
		Heal,
		DirectTacklingMover,
		HomingMover,
	}

	// スキル派生条件 (マスタの文字列を Enum.Parse; 呼び出し側が使う名前はまだない)
	public enum SkillDerivativeCondition
	{
	}

	// スキル対象の分類 (マスタの文字列を Enum.Parse; 呼び出し側が使う名前はまだない)
	public enum SkillTargetCategory
	{
	}

	// エンチャントの型 (マスタの文字列を Enum.Parse; 呼び出し側が使う名前はまだない)
	public enum EnchantType
	{
	}

	// エンチャントの効果タイプ (マスタの文字列を Enum.Parse; 呼び出し側が使う名前はまだない)
	public enum EnchantEffectType
	{
	}
}
