/*
 * Holds the message classes exchanged with the action server. They include requests such as
 * LoginRequest, PlayerAttack and PlayerWaza, and notices about characters, enemies, enchants,
 * obstacles, camera, music and on-screen guides. Every class keeps its data in public fields, and
 * every constructor calls a public clear() that gives each field a fresh default. The defaults are
 * empty strings, zero-length arrays, zeros, false, newly constructed id or vector values, or one
 * named enum member. Because clear() assigns new values rather than editing the old ones in place,
 * objects a message handed out earlier keep their contents. The session sender encodes several of
 * these classes, among them MyCharacter, Moving, DebugCommand, LoginRequest and EmojiStamp.
 */
using System;

namespace SolteRex.Action
{
	/// <summary>
	/// 保存されたキャラクターの情報をゲームサーバーから渡された時に、そのキャラクターを化すするデータ
	/// </summary>
	public class MyCharacter
	{
		// プレイヤーID
		public PlayerID playerID;
		// プレイヤー名
		public string playerName;
		// モデルパーツのリスト
		public CharacterModelParts[] modelParts;
		// 移動情報
		public Movement movement;

		/// <summary>
		/// Construction and clear() share one reset path, so a new MyCharacter and a cleared one
		/// hold the same defaults.
		/// </summary>
		public MyCharacter()
		{
			clear();
		}

		public void clear()
		{
			playerID = new PlayerID();
			playerName = string.Empty;
			// A zero-length array rather than null, so code reading modelParts.Length or looping
			// over it sees no parts instead of failing on a null reference.
			modelParts = new CharacterModelParts[0];
			// The Movement is replaced, not reset in place, so any earlier reference to the old
			// Movement keeps its values.
			movement = new Movement();
		}
	}

	/// <summary>
	/// キャラクター移動通知
	/// </summary>
	public class Moving
	{
		// 移動情報
		public Movement movement;

		public Moving()
		{
			clear();
		}

		public void clear()
		{
			// Moving carries only a Movement; SendMoving encodes it under its own type code,
			// separate from MyCharacter's.
			movement = new Movement();
		}
	}

	/// <summary>
	/// デバッグコマンド
	/// </summary>
	public class DebugCommand
	{
		// 引数
		public string Args;

		public DebugCommand()
		{
			clear();
		}

		public void clear()
		{
			// Args starts as an empty string, so a cleared DebugCommand still holds a string
			// rather than null.
			Args = string.Empty;
		}
	}

	/// <summary>
	/// プレイヤーキャラクター切り替え通知
	/// </summary>
	public class ChangePlayerCharacter
	{
		// プレイヤーID
		public PlayerID id;
		// キャラ番号
		public int characterNumber;

		public ChangePlayerCharacter()
		{
			clear();
		}

		public void clear()
		{
			id = new PlayerID();
			// characterNumber 0 is only the cleared value; nothing here limits its range.
			characterNumber = 0;
		}
	}

	/// <summary>
	/// ログイン要求
	/// </summary>
	public class LoginRequest
	{
		// プレイヤーID
		public string playerID;
		// 認証トークン
		public string authToken;

		public LoginRequest()
		{
			clear();
		}

		public void clear()
		{
			// Both fields reset to empty strings. playerID is a plain string here, unlike the
			// PlayerID type used by LoginResult and most other messages.
			playerID = string.Empty;
			authToken = string.Empty;
		}
	}

	/// <summary>
	/// プレイヤー攻撃のアクション要求
	/// </summary>
	public class PlayerAttack
	{
		// スキル発動ごとのユニークID
		public SkillInstanceID skillInstanceID;
		// スキル格納用ID
		public NormalAttackID normalAttackId;
		// 発動スキルID
		public SkillID skillId;
		// スキルタイムラインID
		public SkillTimelineID skillTimelineID;
		// 連続攻撃段階数
		public int combinationStep;
		// 発動座標
		public SerializedVector3 position;
		// 攻撃の方向の角度
		public Degree angle;
		// 方向入力有効フラグ
		public bool isDirectionalInput;
		// 発動スキルタイプ
		public PlayerSkillType skillType;

		public PlayerAttack()
		{
			clear();
		}

		/// <summary>
		/// Returns every skill identifier to a newly constructed value and the combo step to 0.
		/// </summary>
		public void clear()
		{
			skillInstanceID = new SkillInstanceID();
			normalAttackId = new NormalAttackID();
			skillId = new SkillID();
			skillTimelineID = new SkillTimelineID();
			combinationStep = 0;
			position = new SerializedVector3();
			// angle takes the language default for Degree rather than a constructed instance,
			// unlike the id fields above.
			angle = default(Degree);
			isDirectionalInput = false;
			// A cleared attack reports NormalAttack, so a caller building any other skill type
			// must set skillType before SendPlayerAttack.
			skillType = PlayerSkillType.NormalAttack;
		}
	}

	/// <summary>
	/// プレイヤーわざ発動のアクション要求
	/// </summary>
	public class PlayerWaza
	{
		// 使用したプレイヤーID(クライアントから送られる際には使用しない)
		public PlayerID playerID;
		// スキル発動ごとのユニークID
		public SkillInstanceID skillInstanceID;
		// 発動スキルID
		public SkillID skillId;
		// スキルタイムラインID
		public SkillTimelineID skillTimelineID;
		// 発動座標
		public SerializedVector3 position;
		// 攻撃の方向の角度
		public Degree angle;
		// 方向入力有効フラグ
		public bool isDirectionalInput;
		// 発動スキルタイプ
		public PlayerSkillType skillType;

		public PlayerWaza()
		{
			clear();
		}

		/// <summary>
		/// Resets the same fields as PlayerAttack apart from the normal-attack id and combo step,
		/// and adds a playerID.
		/// </summary>
		public void clear()
		{
			playerID = new PlayerID();
			skillInstanceID = new SkillInstanceID();
			skillId = new SkillID();
			skillTimelineID = new SkillTimelineID();
			position = new SerializedVector3();
			angle = default(Degree);
			isDirectionalInput = false;
			skillType = PlayerSkillType.NormalAttack;
		}
	}

	/// <summary>
	/// スキルキャンセル要求
	/// </summary>
	public class SkillCancelRequest
	{
		// インスタンスID
		public SkillInstanceID skillInstanceID;
		// キャンセル要因
		public SkillCancelReason reason;

		public SkillCancelRequest()
		{
			clear();
		}

		public void clear()
		{
			skillInstanceID = new SkillInstanceID();
			// The default reason is SceneRemovement, so a request sent without setting reason
			// carries that value.
			reason = SkillCancelReason.SceneRemovement;
		}
	}

	/// <summary>
	/// プレイヤーのスタンプ送信通知
	/// </summary>
	public class EmojiStamp
	{
		// プレイヤーID
		public PlayerID playerID;
		// 絵文字スタンプID
		public IconID emojiStamp;

		public EmojiStamp()
		{
			clear();
		}

		public void clear()
		{
			playerID = new PlayerID();
			// Both the player and the stamp icon get freshly constructed ids.
			emojiStamp = new IconID();
		}
	}

	/// <summary>
	/// チャージによるオーラの変化
	/// </summary>
	public class ChangeAura
	{
		// プレイヤーID
		public PlayerID playerID;
		// 現在のオーラ量
		public int currentAura;
		// オーラ量最大値
		public int maxAura;

		public ChangeAura()
		{
			clear();
		}

		public void clear()
		{
			playerID = new PlayerID();
			// Both amounts start at 0; nothing here keeps currentAura at or below maxAura.
			currentAura = 0;
			maxAura = 0;
		}
	}

	/// <summary>
	/// キャラクター通常攻撃速度の変更
	/// </summary>
	public class CharacterNormalAttackSpeedChanged
	{
		// プレイヤーID
		public PlayerID id;
		// キャラクターインスタンスID
		public CharacterInstanceId characterId;
		// 通常攻撃速度変化の倍率
		public float multiplier;

		public CharacterNormalAttackSpeedChanged()
		{
			clear();
		}

		public void clear()
		{
			id = new PlayerID();
			characterId = new CharacterInstanceId();
			// multiplier starts at 0, not 1, so a cleared instance used as a factor scales the
			// speed to zero.
			multiplier = 0.0f;
		}
	}

	/// <summary>
	/// キャラクター移動速度の変更
	/// </summary>
	public class CharacterRunSpeedChanged
	{
		// プレイヤーID
		public string id;
		// 移動速度変化の倍率
		public float multiplier;

		public CharacterRunSpeedChanged()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			// id is a string here rather than PlayerID; multiplier likewise starts at 0, not 1.
			multiplier = 0.0f;
		}
	}

	/// <summary>
	/// 無敵状態の変化
	/// </summary>
	public class CharacterImmune
	{
		// 対象のプレイヤーID
		public string targetId;
		// 対象のキャラクターID
		public CharacterInstanceId characterId;
		// 無敵状態が有効かどうか
		public bool isImmune;
		// 措定の場合の継続時間
		public float duration;

		public CharacterImmune()
		{
			clear();
		}

		public void clear()
		{
			targetId = string.Empty;
			characterId = new CharacterInstanceId();
			isImmune = false;
			// A cleared notice has immunity off with a zero duration.
			duration = 0.0f;
		}
	}

	/// <summary>
	/// オーラダメージテキスト表示
	/// </summary>
	public class ShowApDamageText
	{
		// HPを減らしたキャラクター(プレイヤー or ボス敵)のID
		public string id;
		// 変化させたオーラ
		public Ap changedAp;

		public ShowApDamageText()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			// changedAp gets a new Ap value. Unlike ShowDamageText, this class has no sign field.
			changedAp = new Ap();
		}
	}

	/// <summary>
	/// ダメージテキスト表示
	/// </summary>
	public class ShowDamageText
	{
		// HPを減らしたキャラクター(プレイヤー or ボス敵)のID
		public string id;
		// 変化したHP
		public int changedHp;
		// HPの増減の符号
		public HpChangingSign sign;
		// じゃんけん勝敗表示
		public JankenSuperiority jankenSuperiority;

		public ShowDamageText()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			changedHp = 0;
			sign = HpChangingSign.Plus;
			// A cleared damage text shows a change of 0 with the Plus sign and an Equality janken
			// result. The direction of the change lives in sign, separate from changedHp.
			jankenSuperiority = JankenSuperiority.Equality;
		}
	}

	/// <summary>
	/// 自キャラ情報の同期
	/// </summary>
	public class SyncMyCharacter
	{
		// 自キャラ情報取得結果
		public SyncMyCharacterResult result;
		// プレイヤーID
		public PlayerID playerID;
		// ネットワークオブジェクト用ID
		public uint networkID;
		// プレイヤー名
		public string playerName;
		// 残りオーラ
		public Ap currentAp;
		// 表示されているキャラクター番号
		public int currentCharacterOrder;
		// 無敵状態が有効かどうか
		public bool isImmune;
		// 自キャラのx, y, z座標
		public SerializedVector3 position;
		// 自キャラのy軸回転角度
		public float angle;
		// 状態異常状態付与リスト
		public SyncCharacterStatus[] status;
		// チーム番号
		public int teamNumber;
		// 敵一覧表示の文字色
		public IdentificationFriendOrFoe identification;
		// 現在のBGM
		public QuestBgmType currentBgm;

		public SyncMyCharacter()
		{
			clear();
		}

		public void clear()
		{
			// result starts at Success, so a cleared instance reads as a successful sync; a
			// failure appears only when the sender sets it.
			result = SyncMyCharacterResult.Success;
			playerID = new PlayerID();
			// networkID is unsigned; 0 is its cleared value.
			networkID = 0;
			playerName = string.Empty;
			currentAp = new Ap();
			currentCharacterOrder = 0;
			isImmune = false;
			position = new SerializedVector3();
			angle = 0.0f;
			// status starts empty so a character with no ailments needs no null check.
			status = new SyncCharacterStatus[0];
			teamNumber = 0;
			identification = IdentificationFriendOrFoe.NotClassified;
			// Bgm1 is the cleared music choice, the same default ChangeBgm uses.
			currentBgm = QuestBgmType.Bgm1;
		}
	}

	/// <summary>
	/// 出現済みの他キャラ一覧
	/// </summary>
	public class EarlierOtherCharacters
	{
		// 他プレイヤーのデータリスト
		public OtherCharacter[] characters;

		public EarlierOtherCharacters()
		{
			clear();
		}

		public void clear()
		{
			// An empty array means no other characters are listed as already present.
			characters = new OtherCharacter[0];
		}
	}

	/// <summary>
	/// 他キャラの出現
	/// </summary>
	public class NewCharacter
	{
		// 他キャラのデータ
		public OtherCharacter character;

		public NewCharacter()
		{
			clear();
		}

		public void clear()
		{
			// Holds a single freshly constructed OtherCharacter, whereas EarlierOtherCharacters
			// carries an array of them.
			character = new OtherCharacter();
		}
	}

	/// <summary>
	/// 他キャラの移動通知
	/// </summary>
	public class OtherMoving
	{
		// プレイヤーID
		public PlayerID playerID;
		// 移動情報
		public Movement movement;

		public OtherMoving()
		{
			clear();
		}

		public void clear()
		{
			playerID = new PlayerID();
			// Pairs a player id with the same Movement type used by Moving and EnemyMoved.
			movement = new Movement();
		}
	}

	/// <summary>
	/// デバッグコマンドの応答
	/// </summary>
	public class ReplyDebugCommand
	{
		// 結果
		public bool result;
		// エラー
		public string error;
		// コマンド名
		public string commandName;

		public ReplyDebugCommand()
		{
			clear();
		}

		public void clear()
		{
			// result is false and both strings are empty until a reply is filled in.
			result = false;
			error = string.Empty;
			commandName = string.Empty;
		}
	}

	/// <summary>
	/// エラーメッセージ
	/// </summary>
	public class ErrorMessage
	{
		// エラーメッセージ
		public string errorMessage;

		public ErrorMessage()
		{
			clear();
		}

		public void clear()
		{
			// The single text field is empty after clear().
			errorMessage = string.Empty;
		}
	}

	/// <summary>
	/// AIの状態
	/// </summary>
	public class VisibleEnemyTarget
	{
		// AI担当の敵のユニークID
		public string enemyID;
		// 敵の標的
		public string targetID;
		/// <summary>
		/// Position for the target named in targetID; clear() replaces it with a new
		/// SerializedVector3.
		/// </summary>
		public SerializedVector3 targetPosition;
		// ターゲットのタイプ
		public TargetType targetType;

		public VisibleEnemyTarget()
		{
			clear();
		}

		public void clear()
		{
			enemyID = string.Empty;
			targetID = string.Empty;
			targetPosition = new SerializedVector3();
			// targetType defaults to Player.
			targetType = TargetType.Player;
		}
	}

	/// <summary>
	/// バリアPointの増減
	/// </summary>
	public class BarrierHpChanged
	{
		// HPを減らしたキャラクター(プレイヤー or ボス敵)のID
		public string id;
		// 対象のキャラクターID
		public CharacterInstanceId characterId;
		// 対象のエンチャントID
		public EnchantInstanceID enchantInstanceId;
		// 変化後の現在のHP
		public uint currentHp;
		// 変化前に記録していたHPの最大値
		public uint maxHp;
		// 変化したHP
		public uint changedHp;
		// HPの増減の符号
		public HpChangingSign sign;

		public BarrierHpChanged()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			characterId = new CharacterInstanceId();
			enchantInstanceId = new EnchantInstanceID();
			// All three HP figures are unsigned, so the direction of a change is carried by sign,
			// not by a negative changedHp. For example, a barrier dropping from 100 to 70 would
			// give currentHp 70 and changedHp 30, with sign marking the decrease.
			currentHp = 0;
			maxHp = 0;
			changedHp = 0;
			sign = HpChangingSign.Plus;
		}
	}

	/// <summary>
	/// エンチャント発動通知
	/// </summary>
	public class StartingEnchant
	{
		//IDにしているが対象としているPlayerCharacterのPlayerIDです
		public string id;
		// キャラクターインスタンスID
		public CharacterInstanceId characterId;
		// インスタンスID
		public EnchantInstanceID enchantInstanceID;
		// エンチャントID
		public EnchantID enchantID;
		// 範囲エンチャントかどうか
		public bool hasRange;

		public StartingEnchant()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			characterId = new CharacterInstanceId();
			enchantInstanceID = new EnchantInstanceID();
			enchantID = new EnchantID();
			// hasRange starts false, so a cleared notice is not a range enchant.
			hasRange = false;
		}
	}

	/// <summary>
	/// エンチャント効果発動通知
	/// </summary>
	public class ActivateEnchant
	{
		//IDにしているが対象としているPlayerCharacterのPlayerIDです
		public string id;
		// キャラクターインスタンスID
		public CharacterInstanceId characterId;
		// インスタンスID
		public EnchantInstanceID enchantInstanceID;
		// エンチャントID
		public EnchantID enchantID;
		// 範囲エンチャントかどうか
		public bool hasRange;
		// エンチャントの種類
		public EnchantCategory category;
		// エンチャントが発動するまでにかかった時間
		public Milliseconds elapsed;

		public ActivateEnchant()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			characterId = new CharacterInstanceId();
			enchantInstanceID = new EnchantInstanceID();
			enchantID = new EnchantID();
			hasRange = false;
			// category defaults to DefenseUp and elapsed to a new Milliseconds; the remaining
			// fields reset as in StartingEnchant.
			category = EnchantCategory.DefenseUp;
			elapsed = new Milliseconds();
		}
	}

	/// <summary>
	/// エンチャント効果終了通知
	/// </summary>
	public class InactivateEnchant
	{
		//IDにしているが対象としているPlayerCharacterのPlayerIDです
		public string id;
		// キャラクターインスタンスID
		public CharacterInstanceId characterId;
		// インスタンスID
		public EnchantInstanceID enchantInstanceID;
		// エフェクトID
		public string effectId;
		// 収束時間
		public Milliseconds effectTime;

		public InactivateEnchant()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			characterId = new CharacterInstanceId();
			enchantInstanceID = new EnchantInstanceID();
			effectId = string.Empty;
			// effectTime is a Milliseconds value, newly constructed on clear().
			effectTime = new Milliseconds();
		}
	}

	/// <summary>
	/// エンチャント終了通知
	/// </summary>
	public class FinishingEnchant
	{
		// インスタンスID
		public EnchantInstanceID enchantInstanceID;

		public FinishingEnchant()
		{
			clear();
		}

		public void clear()
		{
			// Only the enchant instance id is reset; this notice has no player or character
			// fields.
			enchantInstanceID = new EnchantInstanceID();
		}
	}

	/// <summary>
	/// 継続状態のエンチャントデータ
	/// </summary>
	public class ExistingEnchants
	{
		// 対象キャラクターのプレイヤーID
		public PlayerID playerId;
		// エンチャント情報リスト
		public EnchantData[] enchants;

		public ExistingEnchants()
		{
			clear();
		}

		public void clear()
		{
			playerId = new PlayerID();
			// An empty array means the player has no continuing enchants listed.
			enchants = new EnchantData[0];
		}
	}

	/// <summary>
	/// 特殊エフェクト名の変更
	/// </summary>
	public class SpecialHitEffect
	{
		// 対象キャラクターID
		public string characterId;
		// エフェクト名
		public string effect;
		// エフェクトの表示時間
		public Milliseconds duration;

		public SpecialHitEffect()
		{
			clear();
		}

		public void clear()
		{
			characterId = string.Empty;
			effect = string.Empty;
			// duration is a Milliseconds value, not the float used by
			// CountDownObjectNotification.countTime.
			duration = new Milliseconds();
		}
	}

	/// <summary>
	/// エンチャントの特別演出
	/// </summary>
	public class EnchantReactionEffect
	{
		// 対象キャラクターID
		public string characterId;
		// エフェクトの種類
		public EnchantReactionEffectType type;

		public EnchantReactionEffect()
		{
			clear();
		}

		public void clear()
		{
			characterId = string.Empty;
			// Reduction is the cleared effect type.
			type = EnchantReactionEffectType.Reduction;
		}
	}

	/// <summary>
	/// 抵抗完全化開始
	/// </summary>
	public class StartFullResistible
	{
		// 対象キャラクターID
		public string characterId;
		// 抵抗完全化インスタンスのID
		public string resistanceId;

		public StartFullResistible()
		{
			clear();
		}

		public void clear()
		{
			// StartFullResistible and EndFullResistible share the same two string fields and the
			// same empty defaults.
			characterId = string.Empty;
			resistanceId = string.Empty;
		}
	}

	/// <summary>
	/// 抵抗完全化終了
	/// </summary>
	public class EndFullResistible
	{
		// 対象キャラクターID
		public string characterId;
		// 抵抗完全化インスタンスのID
		public string resistanceId;

		public EndFullResistible()
		{
			clear();
		}

		public void clear()
		{
			// Resets the same two strings as StartFullResistible.
			characterId = string.Empty;
			resistanceId = string.Empty;
		}
	}

	/// <summary>
	/// 時間制限換算値
	/// </summary>
	public class TimeLimitEnchantCount
	{
		// キャラクターインスタンスID
		public string id;
		// キャラクターインスタンスID
		public CharacterInstanceId characterId;
		// インスタンスID
		public EnchantInstanceID enchantInstanceId;
		// 現在のカウント
		public uint currentCount;
		// 最大のカウント
		public uint maxCount;
		// 経過時間
		public Milliseconds elapsedTime;
		// カウント終了までの時間
		public Milliseconds finishTime;

		public TimeLimitEnchantCount()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			characterId = new CharacterInstanceId();
			enchantInstanceId = new EnchantInstanceID();
			// Both counts are unsigned and start at 0; nothing here ties currentCount to maxCount.
			currentCount = 0;
			maxCount = 0;
			// elapsedTime and finishTime are separate Milliseconds values, each newly constructed.
			elapsedTime = new Milliseconds();
			finishTime = new Milliseconds();
		}
	}

	/// <summary>
	/// 時間制限終了
	/// </summary>
	public class FinishTimeLimitEnchant
	{
		// キャラクターインスタンスID
		public string id;
		// キャラクターインスタンスID
		public CharacterInstanceId characterId;
		// インスタンスID
		public EnchantInstanceID enchantInstanceId;
		//干渉されたか
		public bool prevention;

		public FinishTimeLimitEnchant()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			characterId = new CharacterInstanceId();
			enchantInstanceId = new EnchantInstanceID();
			// prevention starts false.
			prevention = false;
		}
	}

	/// <summary>
	/// 敵の出現通知
	/// </summary>
	public class EnemySpawned
	{
		// 敵のインスタンスID
		public string instanceID;
		// 敵のID
		public string enemyID;
		// 座標 / 角度 / サイズのデータ
		public SerializedTransform transform;
		// 最大HP
		public HitPoint maxHP;
		// 現在のHP
		public HitPoint currentHP;
		// ボスかどうか
		public bool isBoss;

		public EnemySpawned()
		{
			clear();
		}

		public void clear()
		{
			instanceID = string.Empty;
			enemyID = string.Empty;
			transform = new SerializedTransform();
			// maxHP and currentHP are constructed separately, so after clear() they are two
			// distinct values.
			maxHP = new HitPoint();
			currentHP = new HitPoint();
			// isBoss starts false, so a cleared spawn is a regular enemy.
			isBoss = false;
		}
	}

	/// <summary>
	/// AIの行動による移動通知
	/// </summary>
	public class EnemyMoved
	{
		// ID
		public string id;
		// 移動情報
		public Movement movement;

		public EnemyMoved()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			// id is a string here, unlike OtherMoving's PlayerID, though both carry a Movement.
			movement = new Movement();
		}
	}

	/// <summary>
	/// 敵の撃破通知
	/// </summary>
	public class EnemyKilled
	{
		// 敵のインスタンスID
		public string killedEnemyID;
		// 撃破された敵のマスターID
		public string killedEnemyMasterID;
		// 撃破された敵を攻撃したプレイヤーID
		public PlayerID attackedPlayerID;

		public EnemyKilled()
		{
			clear();
		}

		public void clear()
		{
			killedEnemyID = string.Empty;
			killedEnemyMasterID = string.Empty;
			// Of the three ids, only the attacker uses the PlayerID type; the two enemy ids are
			// strings.
			attackedPlayerID = new PlayerID();
		}
	}

	/// <summary>
	/// スキルによるダメージ
	/// </summary>
	public class HitPlayerSkill
	{
		// 被ダメージプレイヤーID
		public string receiverID;
		// ダメージを与えた存在のID
		public string invokerID;
		// 受けたダメージ
		public int changedHp;
		// 通常攻撃かどうか
		public bool isNormalAttack;
		// カウンタースタン付与の有無
		public bool hasCounterStun;
		// ヒットエフェクトID
		public string hitEffectID;
		// クリティカルかどうか
		public bool isCritical;
		// じゃんけん勝敗表示
		public JankenSuperiority jankenSuperiority;
		// 協力技ID
		public SkillCooperativeId skillCooperativeId;
		// 被ダメージプレイヤー陣営
		public IdentificationFriendOrFoe receiverIff;
		// ダメージを与えた存在の陣営
		public IdentificationFriendOrFoe invokerIff;

		public HitPlayerSkill()
		{
			clear();
		}

		public void clear()
		{
			// changedHp is a signed int here, unlike BarrierHpChanged's unsigned figures.
			receiverID = string.Empty;
			invokerID = string.Empty;
			changedHp = 0;
			isNormalAttack = false;
			hasCounterStun = false;
			hitEffectID = string.Empty;
			isCritical = false;
			jankenSuperiority = JankenSuperiority.Equality;
			skillCooperativeId = new SkillCooperativeId();
			// Both factions default to NotClassified and janken to Equality until the hit is
			// filled in.
			receiverIff = IdentificationFriendOrFoe.NotClassified;
			invokerIff = IdentificationFriendOrFoe.NotClassified;
		}
	}

	/// <summary>
	/// 敵のHP変更
	/// </summary>
	public class ChangeEnemyHitPoint
	{
		// ID
		public string id;
		// 最大HP
		public HitPoint maxHP;
		// 現在のHP
		public HitPoint currentHP;
		// HpChangingSign
		public HpChangingSign sign;

		public ChangeEnemyHitPoint()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			maxHP = new HitPoint();
			currentHP = new HitPoint();
			// sign defaults to Plus, as in the other HP change messages.
			sign = HpChangingSign.Plus;
		}
	}

	/// <summary>
	/// 敵のターゲット変更
	/// </summary>
	public class ChangeEnemyTargets
	{
		// ネットワークオブジェクトID
		public uint networkID;
		// ターゲットとする自キャラのPlayerIDリスト
		public string[] targets;

		public ChangeEnemyTargets()
		{
			clear();
		}

		public void clear()
		{
			networkID = 0;
			// targets is a string array that starts empty, so an enemy with no targets carries a
			// zero-length array rather than null.
			targets = new string[0];
		}
	}

	/// <summary>
	/// バトル中のスキット再生
	/// </summary>
	public class PlayBattleSkit
	{
		// スキットのユニークID
		public BattleSkitId id;
		// スキット開始から再生開始までの経過時間
		public Milliseconds elapsed;
		// カメラ、フレームを制御されるかどうか
		public bool hasFrozen;

		public PlayBattleSkit()
		{
			clear();
		}

		public void clear()
		{
			id = new BattleSkitId();
			elapsed = new Milliseconds();
			// hasFrozen starts false and elapsed is a new Milliseconds value.
			hasFrozen = false;
		}
	}

	/// <summary>
	/// バトルスキット再生中止
	/// </summary>
	public class CancelBattleSkit
	{
		// スキットのユニークID
		public BattleSkitId id;

		public CancelBattleSkit()
		{
			clear();
		}

		public void clear()
		{
			// Carries only the skit id, the same BattleSkitId type PlayBattleSkit uses.
			id = new BattleSkitId();
		}
	}

	/// <summary>
	/// 再生楽曲切り替え
	/// </summary>
	public class ChangeBgm
	{
		// 再生するBGMの種別
		public QuestBgmType bgmType;

		public ChangeBgm()
		{
			clear();
		}

		public void clear()
		{
			// Bgm1 is the cleared music type.
			bgmType = QuestBgmType.Bgm1;
		}
	}

	/// <summary>
	/// プレゼンテーションカメラ
	/// </summary>
	public class PresentationCameraActivation
	{
		// 最後の遷移で固定状態へ移行するか
		public bool isFixed;
		// 演出完了までの時間
		public float lastMovingDuration;
		// カメラ遷移データのリスト
		public PresentationCameraMoving[] movingList;
		// 経過時間
		public float elapsed;

		public PresentationCameraActivation()
		{
			clear();
		}

		public void clear()
		{
			isFixed = false;
			lastMovingDuration = 0.0f;
			// movingList starts empty and both durations start at 0. lastMovingDuration and
			// elapsed are plain floats, not Milliseconds.
			movingList = new PresentationCameraMoving[0];
			elapsed = 0.0f;
		}
	}

	/// <summary>
	/// ステージカメラの設定
	/// </summary>
	public class StageCameraSetting
	{
		// カメラの設定
		public StageCamera cameraSetting;

		public StageCameraSetting()
		{
			clear();
		}

		public void clear()
		{
			// The camera setting is replaced with a newly constructed StageCamera.
			cameraSetting = new StageCamera();
		}
	}

	/// <summary>
	/// 仮説クエストでのカウントダウン通知
	/// </summary>
	public class CountDownObjectNotification
	{
		// カウントダウンの文字列
		public string text;
		// カウントダウンの高さオフセット
		public float offsetY;
		// カウントダウンの横方向オフセット
		public float offsetX;
		// カウントダウンの時間
		public float countTime;

		public CountDownObjectNotification()
		{
			clear();
		}

		public void clear()
		{
			text = string.Empty;
			offsetY = 0.0f;
			offsetX = 0.0f;
			// Text is empty and both offsets and the count time are 0 after clear().
			countTime = 0.0f;
		}
	}

	/// <summary>
	/// 演出再生通知
	/// </summary>
	public class PlayDirection
	{
		// 演出のタイプ
		public DirectionPlayType playType;

		public PlayDirection()
		{
			clear();
		}

		public void clear()
		{
			// WaveStart is the cleared direction type.
			playType = DirectionPlayType.WaveStart;
		}
	}

	/// <summary>
	/// ドロップ発生通知
	/// </summary>
	public class DropNotification
	{
		// コンテナのタイプ
		public ContainerType containerType;
		// 座標
		public SerializedVector3 position;

		public DropNotification()
		{
			clear();
		}

		public void clear()
		{
			// containerType None with a new position vector.
			containerType = ContainerType.None;
			position = new SerializedVector3();
		}
	}

	/// <summary>
	/// 案内矢印が表示可能な状態にする
	/// </summary>
	public class EnableWayPoint
	{
		// キャンセル可能オートムーブに指定するID
		public string id;
		// 座標
		public SerializedVector3 position;
		// オートムーブの優先度
		public GuideAutoMovePriority autoMovePriority;

		public EnableWayPoint()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			position = new SerializedVector3();
			// autoMovePriority defaults to TopPriority; NextWayPoint resets the same three fields
			// the same way.
			autoMovePriority = GuideAutoMovePriority.TopPriority;
		}
	}

	/// <summary>
	/// 案内矢印を次のターゲットにする
	/// </summary>
	public class NextWayPoint
	{
		// キャンセル可能オートムーブに指定するID
		public string id;
		// 座標
		public SerializedVector3 position;
		// オートムーブの優先度
		public GuideAutoMovePriority autoMovePriority;

		public NextWayPoint()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			position = new SerializedVector3();
			// Same defaults as EnableWayPoint.
			autoMovePriority = GuideAutoMovePriority.TopPriority;
		}
	}

	/// <summary>
	/// 案内矢印が非表示になる
	/// </summary>
	public class DisableWayPoint
	{
		// キャンセル可能オートムーブに指定するID
		public string id;

		public DisableWayPoint()
		{
			clear();
		}

		public void clear()
		{
			// Only the id is reset, the same string id the enable and next way point messages
			// carry.
			id = string.Empty;
		}
	}

	/// <summary>
	/// キャラクター切り替え制限
	/// </summary>
	public class ChangeJoiningLimit
	{
		// キャラクター切り替え制限の有無
		public bool joiningLimit;

		public ChangeJoiningLimit()
		{
			clear();
		}

		public void clear()
		{
			// joiningLimit starts false.
			joiningLimit = false;
		}
	}

	/// <summary>
	/// クエスト開始戦演出開始通知
	/// </summary>
	public class QuestStartPerformanceNotification
	{
		public QuestStartPerformanceNotification()
		{
			clear();
		}

		/// <summary>
		/// The class has no fields, so this body is empty and the constructor's call changes
		/// nothing.
		/// </summary>
		public void clear()
		{
		}
	}

	/// <summary>
	/// シーン遷移通知
	/// </summary>
	public class SceneTranslationNotification
	{
		// シーン名
		public string sceneName;

		public SceneTranslationNotification()
		{
			clear();
		}

		public void clear()
		{
			// sceneName is empty after clear().
			sceneName = string.Empty;
		}
	}

	/// <summary>
	/// ゲームオブジェクト タイマー表示通知
	/// </summary>
	public class DisplayTimerObjectNotification
	{
		// 表示
		public bool display;
		// 時間
		public float countTime;

		public DisplayTimerObjectNotification()
		{
			clear();
		}

		public void clear()
		{
			display = false;
			// display starts false with countTime 0.
			countTime = 0.0f;
		}
	}

	/// <summary>
	/// ゲーム操作指差し案内開始通知
	/// </summary>
	public class EnableUiPointing
	{
		// ユニークID
		public string id;
		// アイコンのタイプ
		public UiPointingIconType iconType;
		// 指差しUIのタイプ
		public UiPointingType type;
		// 座標
		public SerializedVector3 offset;

		public EnableUiPointing()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			iconType = UiPointingIconType.Tap;
			type = UiPointingType.SpecialSkillButton;
			// iconType defaults to Tap and type to SpecialSkillButton; offset is a new
			// SerializedVector3.
			offset = new SerializedVector3();
		}
	}

	/// <summary>
	/// ゲーム操作指差し案内終了通知
	/// </summary>
	public class DisableUiPointing
	{
		// ユニークID
		public string id;

		public DisableUiPointing()
		{
			clear();
		}

		public void clear()
		{
			// Only the id is reset.
			id = string.Empty;
		}
	}

	/// <summary>
	/// 障害物出現通知
	/// </summary>
	public class ObstacleSpawned
	{
		// 障害物ID
		public string id;
		// 障害物モデル情報
		public ObstacleModel model;
		// 障害物当たり判定のデータ
		public ObstacleCollision collision;
		// HP設定の有無
		public bool hasHP;
		// ヘイト設定の有無
		public bool hasHate;
		// 最大HP
		public HitPoint maxHP;
		// 現在のHP
		public HitPoint currentHP;
		// 障害物の所属
		public IdentificationFriendOrFoe iff;
		// スキル優先ターゲット設定
		public AutoTargetType autoTargetType;

		public ObstacleSpawned()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			model = new ObstacleModel();
			collision = new ObstacleCollision();
			// hasHP and hasHate start false, yet maxHP and currentHP are still constructed, so the
			// HP fields are never null.
			hasHP = false;
			hasHate = false;
			maxHP = new HitPoint();
			currentHP = new HitPoint();
			iff = IdentificationFriendOrFoe.NotClassified;
			// iff defaults to NotClassified and autoTargetType to None.
			autoTargetType = AutoTargetType.None;
		}
	}

	/// <summary>
	/// 障害物HP変更通知
	/// </summary>
	public class ChangeObstacleHitPoint
	{
		// ID
		public string id;
		// 最大HP
		public HitPoint maxHP;
		// 現在のHP
		public HitPoint currentHP;
		// ヒット演出
		public string hitEffectID;

		public ChangeObstacleHitPoint()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			maxHP = new HitPoint();
			currentHP = new HitPoint();
			// hitEffectID is a string and starts empty.
			hitEffectID = string.Empty;
		}
	}

	/// <summary>
	/// 障害物破壊通知
	/// </summary>
	public class ObstacleDestroyed
	{
		// ID
		public string id;

		public ObstacleDestroyed()
		{
			clear();
		}

		public void clear()
		{
			// Only the id is reset.
			id = string.Empty;
		}
	}

	/// <summary>
	/// プレイヤー技発動中止通知
	/// </summary>
	public class CancelPlayerWaza
	{
		// インスタンスID
		public SkillLaunchInstanceID skillLaunchInstanceID;
		// タイムラインスキルのユニークID
		public SkillInstanceID skillInstanceID;
		// キャンセル要因
		public SkillCancelReason reason;
		// 単独スキルかどうか
		public bool isStandAloneSkill;
		// 発動スキルのスキルタイプ
		public PlayerSkillType skillType;

		public CancelPlayerWaza()
		{
			clear();
		}

		public void clear()
		{
			// Holds two different id types, SkillLaunchInstanceID and SkillInstanceID, each newly
			// constructed.
			skillLaunchInstanceID = new SkillLaunchInstanceID();
			skillInstanceID = new SkillInstanceID();
			// The reason defaults to SceneRemovement, as in SkillCancelRequest.
			reason = SkillCancelReason.SceneRemovement;
			isStandAloneSkill = false;
			skillType = PlayerSkillType.NormalAttack;
		}
	}

	/// <summary>
	/// キャラクターのHPの変更通知
	/// </summary>
	public class ChangeHitPoint
	{
		// HPを減らしたキャラクター(プレイヤー or ボス敵)のID
		public PlayerID id;
		// 対象のキャラクターのインスタンスID
		public CharacterInstanceId characterID;
		// 変化前に記録していたHPの最大値
		public HitPoint maxHP;
		// 変化後の現在のHP
		public HitPoint currentHP;
		// HPが0になるかどうか
		public bool down;
		// HPの増減の符号
		public HpChangingSign sign;

		public ChangeHitPoint()
		{
			clear();
		}

		public void clear()
		{
			id = new PlayerID();
			characterID = new CharacterInstanceId();
			maxHP = new HitPoint();
			currentHP = new HitPoint();
			// down is a separate flag set by whoever fills the message; nothing here derives it
			// from currentHP.
			down = false;
			sign = HpChangingSign.Plus;
		}
	}

	/// <summary>
	/// 通常攻撃の変更
	/// </summary>
	public class ChangeNormalAttack
	{
		// プレイヤーID
		public PlayerID playerId;
		// キャラクターインスタンスID
		public CharacterInstanceId characterId;
		// スキル格納用ID
		public NormalAttackID normalAttackId;
		// スキルID
		public SkillID[] skills;

		public ChangeNormalAttack()
		{
			clear();
		}

		public void clear()
		{
			playerId = new PlayerID();
			characterId = new CharacterInstanceId();
			normalAttackId = new NormalAttackID();
			// skills starts as an empty SkillID array.
			skills = new SkillID[0];
		}
	}

	/// <summary>
	/// プレイヤーキャラクターの同期
	/// </summary>
	public class SyncOtherPlayerCharacter
	{
		// プレイヤーID
		public PlayerID playerID;
		// 変更後のキャラクターのネットワークオブジェクトID
		public uint networkID;
		// キャラクター番号
		public int characterNumber;

		public SyncOtherPlayerCharacter()
		{
			clear();
		}

		public void clear()
		{
			playerID = new PlayerID();
			networkID = 0;
			// networkID and characterNumber both start at 0.
			characterNumber = 0;
		}
	}

	/// <summary>
	/// わざの使用回数回復量の増減
	/// </summary>
	public class ChangeSkillCoolDown
	{
		// プレイヤーID
		public PlayerID playerId;
		// キャラクターインスタンスID
		public CharacterInstanceId characterId;
		// 設定先のクールダウンのID
		public SkillCoolDownId cooldownId;
		// 回復の度合い
		public Milliseconds cooldown;
		// 変更先のスキルタイプ
		public PlayerSkillType skillType;
		// スキルID
		public SkillID skillId;

		public ChangeSkillCoolDown()
		{
			clear();
		}

		public void clear()
		{
			playerId = new PlayerID();
			characterId = new CharacterInstanceId();
			cooldownId = new SkillCoolDownId();
			cooldown = new Milliseconds();
			// skillType defaults to NormalAttack, as in the skill request messages.
			skillType = PlayerSkillType.NormalAttack;
			skillId = new SkillID();
		}
	}

	/// <summary>
	/// スペシャルスキルの変更
	/// </summary>
	public class ChangeSpecialSkill
	{
		// プレイヤーID
		public PlayerID playerId;
		// キャラクターインスタンスID
		public CharacterInstanceId characterId;
		// スペシャルスキル
		public PlayerSkill skill;
		// アイコンID
		public string iconId;

		public ChangeSpecialSkill()
		{
			clear();
		}

		public void clear()
		{
			playerId = new PlayerID();
			characterId = new CharacterInstanceId();
			skill = new PlayerSkill();
			// skill is a new PlayerSkill and iconId an empty string.
			iconId = string.Empty;
		}
	}

	/// <summary>
	/// オートキャラチェンジ待機中のHP回復量の変更
	/// </summary>
	public class ChangeWaitingRecovery
	{
		// プレイヤーID
		public PlayerID playerId;
		// キャラクターインスタンスID
		public CharacterInstanceId characterId;
		// 設定先回復量
		public HitPoint currentHP;
		// 1秒の間に増減する値
		public float recoveryAmount;

		public ChangeWaitingRecovery()
		{
			clear();
		}

		public void clear()
		{
			playerId = new PlayerID();
			characterId = new CharacterInstanceId();
			currentHP = new HitPoint();
			// recoveryAmount is the change per second. For example, at 2.5 a four-second wait
			// changes HP by 10, while the cleared value 0 changes nothing.
			recoveryAmount = 0.0f;
		}
	}

	/// <summary>
	/// プレイヤーによるダメージ
	/// </summary>
	public class HitEnemySkill
	{
		// 受けたダメージ
		public int changedHp;
		// ダメージを与えたプレイヤーのID
		public PlayerID id;
		// 通常攻撃かどうか
		public bool isNormalAttack;
		// カウンタースタン付与の有無
		public bool hasCounterStun;
		// ヒットエフェクトID
		public string hitEffectID;
		// クリティカルかどうか
		public bool isCritical;

		public HitEnemySkill()
		{
			clear();
		}

		public void clear()
		{
			// Resets the same hit flags as HitPlayerSkill, but this class has a single PlayerID
			// for the attacker and no faction or janken fields.
			changedHp = 0;
			id = new PlayerID();
			isNormalAttack = false;
			hasCounterStun = false;
			hitEffectID = string.Empty;
			isCritical = false;
		}
	}


	/// <summary>
	/// ログイン要求に対する結果
	/// </summary>
	public class LoginResult
	{
		// ログイン成否
		public bool success;
		// ログイン失敗理由
		public LoginResultReason reason;
		// プレイヤーID
		public PlayerID playerID;
		// ネットワークオブジェクト用ID
		public uint networkID;
		// マップ名
		public string mapName;
		// ロードするアセットのリスト
		public string resourceListRawJson;

		public LoginResult()
		{
			clear();
		}

		public void clear()
		{
			// A cleared result has success false and reason None. resourceListRawJson stays an
			// unparsed string and starts empty.
			success = false;
			reason = LoginResultReason.None;
			playerID = new PlayerID();
			networkID = 0;
			mapName = string.Empty;
			resourceListRawJson = string.Empty;
		}
	}

	/// <summary>
	/// キャラクターが退出
	/// </summary>
	public class LogoutCharacter
	{
		// プレイヤーID
		public PlayerID playerID;

		public LogoutCharacter()
		{
			clear();
		}

		public void clear()
		{
			// Only the player id is reset.
			playerID = new PlayerID();
		}
	}

	/// <summary>
	/// 他アクションサーバーへのログイン検出
	/// </summary>
	public class MultipleLoginDetection
	{
		// ネットワークオブジェクト用ID
		public uint networkId;

		public MultipleLoginDetection()
		{
			clear();
		}

		public void clear()
		{
			// networkId starts at 0.
			networkId = 0;
		}
	}

	/// <summary>
	/// プレイヤー攻撃のアクション
	/// </summary>
	public class SyncPlayerAttack
	{
		// インスタンスID
		public SkillInstanceID skillInstanceID;
		// プレイヤーID
		public PlayerID id;
		// スキル格納用ID
		public NormalAttackID normalAttackId;
		// 発動スキルID
		public SkillID skillId;
		// タイムラインスキルのユニークID
		public SkillTimelineID skillTimelineID;
		// 連続攻撃段階数
		public int combinationStep;
		// 発動座標
		public SerializedVector3 position;
		// 攻撃の方向の角度
		public Degree angle;
		// 方向入力有効フラグ
		public bool isDirectionalInput;
		// 発動スキルタイプ
		public PlayerSkillType skillType;

		public SyncPlayerAttack()
		{
			clear();
		}

		public void clear()
		{
			// Resets the same fields as PlayerAttack, plus the player id.
			skillInstanceID = new SkillInstanceID();
			id = new PlayerID();
			normalAttackId = new NormalAttackID();
			skillId = new SkillID();
			skillTimelineID = new SkillTimelineID();
			combinationStep = 0;
			position = new SerializedVector3();
			angle = default(Degree);
			isDirectionalInput = false;
			skillType = PlayerSkillType.NormalAttack;
		}
	}

	/// <summary>
	/// キャラクター HP 0( ダウン状態 )
	/// </summary>
	public class PlayerCharacterDown
	{
		// プレイヤーID
		public PlayerID id;
		// キャラクターのインスタンスID
		public CharacterInstanceId characterId;
		// 交代するキャラクターのインスタンスID
		public CharacterInstanceId changingCharacterId;
		// 座標
		public SerializedVector3 position;
		// y軸の向き
		public Degree angle;
		// キャラクターが意識のない状態かどうか
		public bool isKnockedOut;

		public PlayerCharacterDown()
		{
			clear();
		}

		public void clear()
		{
			id = new PlayerID();
			characterId = new CharacterInstanceId();
			changingCharacterId = new CharacterInstanceId();
			position = new SerializedVector3();
			angle = default(Degree);
			// characterId and changingCharacterId are separate CharacterInstanceId values;
			// isKnockedOut starts false.
			isKnockedOut = false;
		}
	}

	/// <summary>
	/// わざBのチャージ中演出要求
	/// </summary>
	public class SyncPlayerChargeB
	{
		// 使用したプレイヤーID
		public PlayerID playerID;
		// スキル発動ごとのユニークID
		public SkillLaunchInstanceID skillLaunchInstanceID;
		// スキルID
		public SkillID skillID;
		// 向き
		public Degree angle;

		public SyncPlayerChargeB()
		{
			clear();
		}

		public void clear()
		{
			playerID = new PlayerID();
			skillLaunchInstanceID = new SkillLaunchInstanceID();
			skillID = new SkillID();
			// angle takes the language default for Degree, while the ids are newly constructed.
			angle = default(Degree);
		}
	}

	/// <summary>
	/// わざB連射終了演出要求
	/// </summary>
	public class SyncPlayerChargeBFinished
	{
		// 使用したプレイヤーID
		public PlayerID playerID;
		// 連射は同じインスタンスIDを使用
		public SkillLaunchInstanceID skillLaunchInstanceID;
		// 発動スキルID
		public SkillID skillID;
		// 何発目のわざBなのか
		public int number;
		// 回転角度
		public Degree angle;

		public SyncPlayerChargeBFinished()
		{
			clear();
		}

		public void clear()
		{
			playerID = new PlayerID();
			skillLaunchInstanceID = new SkillLaunchInstanceID();
			skillID = new SkillID();
			// number starts at 0.
			number = 0;
			angle = default(Degree);
		}
	}

	/// <summary>
	/// プレイヤーの戦闘復帰
	/// </summary>
	public class PlayerReturnToBattle
	{
		// プレイヤーID
		public PlayerID id;
		// 最大HP
		public HitPoint maxHP;
		// 現在のHP
		public HitPoint currentHP;
		// 座標
		public SerializedVector3 position;
		// y軸の向き
		public Degree angle;

		public PlayerReturnToBattle()
		{
			clear();
		}

		public void clear()
		{
			id = new PlayerID();
			maxHP = new HitPoint();
			currentHP = new HitPoint();
			position = new SerializedVector3();
			// HP values and position are newly constructed and angle takes the Degree default.
			angle = default(Degree);
		}
	}

	/// <summary>
	/// ワープ
	/// </summary>
	public class Warp
	{
		// ポジションのリスト
		public Reposition[] positions;

		public Warp()
		{
			clear();
		}

		public void clear()
		{
			// positions starts empty, so a cleared Warp lists no repositions.
			positions = new Reposition[0];
		}
	}

	/// <summary>
	/// プレイヤーわざ発動のアクション
	/// </summary>
	public class SyncPlayerWaza
	{
		// 使用したプレイヤーID
		public string playerID;
		// スキル発動ごとのユニークID
		public SkillInstanceID skillInstanceID;
		// わざ発動の経過時間
		public Milliseconds elapsed;
		// 発動スキルID
		public SkillID skillId;
		// タイムラインスキルのユニークID
		public SkillTimelineID skillTimelineID;
		// 発動座標
		public SerializedVector3 position;
		// 攻撃の方向の角度
		public Degree angle;
		// 方向入力有効フラグ
		public bool isDirectionalInput;
		// 発動スキルタイプ
		public PlayerSkillType skillType;
		// スキル発動種別
		public SkillTrigger skillTrigger;
		// 協力技の識別子
		public IdentificationFriendOrFoe identificationFriendOrFoe;
		// 単独スキルかどうか
		public bool isStandAloneSkill;

		public SyncPlayerWaza()
		{
			clear();
		}

		public void clear()
		{
			// playerID is a string here, unlike PlayerWaza's PlayerID.
			playerID = string.Empty;
			skillInstanceID = new SkillInstanceID();
			elapsed = new Milliseconds();
			skillId = new SkillID();
			skillTimelineID = new SkillTimelineID();
			position = new SerializedVector3();
			angle = default(Degree);
			isDirectionalInput = false;
			skillType = PlayerSkillType.NormalAttack;
			// skillTrigger defaults to Character, and isStandAloneSkill to false.
			skillTrigger = SkillTrigger.Character;
			identificationFriendOrFoe = IdentificationFriendOrFoe.NotClassified;
			isStandAloneSkill = false;
		}
	}

	/// <summary>
	/// プレイヤーの同期
	/// </summary>
	public class SyncPlayerPosition
	{
		// プレイヤーID
		public PlayerID id;
		// 座標と角度
		public PlayerPosition position;

		public SyncPlayerPosition()
		{
			clear();
		}

		public void clear()
		{
			id = new PlayerID();
			// Both fields are replaced with newly constructed values.
			position = new PlayerPosition();
		}
	}

}
