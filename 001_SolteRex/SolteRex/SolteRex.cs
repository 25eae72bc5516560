/*
 * Converts game messages and their nested value types between typed C# objects and a positional,
 * untyped form. Box_ methods turn outgoing values into nested object arrays whose element order is
 * the field order, with enums as ints and primitives boxed as they are. Unbox_ methods rebuild
 * incoming values by reading an IDecoded as an array and filling each field from a fixed index,
 * recursing into the unboxer for every nested type. Array fields use same-named overloads that map
 * the array element by element, and many identifier and enum types are handed on to the Boxers
 * class in the enclosing SolteRex namespace. The class keeps no state, so its methods can be
 * called in any order.
 */
using System;
using System.Net.Sockets;
using System.Linq;

namespace SolteRex {
namespace Action {
	/// <summary>
	/// Each Unbox_ method writes its result to an out parameter instead of returning it, so a
	/// scalar overload and an array overload can share one name. Overload resolution on the
	/// declared type of the out argument then picks the right version at each call site. Box_
	/// methods return object, because every result is either a boxed primitive or a nested object
	/// array.
	/// </summary>
	public static class Boxers {
		/// <summary>
		/// Reads one string straight from the decoded value. How a non-string value or a missing
		/// value is handled is up to UnboxString.
		/// </summary>
		public static void Unbox_string(out string x, IDecoded o) {
			x = o.UnboxString();
		}
		/// <summary>
		/// This overload is chosen when the out target is a string array. It allocates exactly
		/// xs.Length slots and converts each element in order. For example, a three-element encoded
		/// array yields string[3], and an empty one yields an empty array rather than null.
		/// </summary>
		public static void Unbox_string(out string[] x, IDecoded o) {
			var xs = o.UnboxArray();
			x = new string[xs.Length];
			for (int ii = 0; ii < xs.Length; ++ii) {
				x[ii] = xs[ii].UnboxString();
			}
		}
		/// <summary>
		/// Primitive boxers return the value itself as object. An int, float or bool is boxed, and
		/// a string passes through by reference, so a null string stays null in the output.
		/// </summary>
		public static object Box_string(string x) {
			return x;
		}
		public static void Unbox_int(out int x, IDecoded o) {
			x = o.UnboxInt();
		}
		public static object Box_int(int x) {
			return x;
		}
		public static void Unbox_float(out float x, IDecoded o) {
			x = o.UnboxFloat();
		}
		public static object Box_float(float x) {
			return x;
		}
		public static void Unbox_bool(out bool x, IDecoded o) {
			x = o.UnboxBool();
		}
		public static object Box_bool(bool x) {
			return x;
		}
		/// <summary>
		/// Unsigned values go through UnboxUInt rather than UnboxInt, so fields declared uint
		/// (network IDs, barrier HP, counts, levels) are read with that accessor.
		/// </summary>
		public static void Unbox_uint(out uint x, IDecoded o) {
			x = o.UnboxUInt();
		}
		/// <summary>
		/// Builds a four-entry array in the order player ID, name, model parts, movement, and boxes
		/// each entry itself. Movement becomes a nested eight-entry array. The declared type of
		/// modelParts decides whether the single or the array overload of Box_CharacterModelParts
		/// runs.
		/// </summary>
		public static object Box_MyCharacter(MyCharacter x) {
			return new object[]{ Box_PlayerID(x.playerID), Box_string(x.playerName), Box_CharacterModelParts(x.modelParts), Box_Movement(x.movement) } ;
		}
		/// <summary>
		/// Wraps the movement in a one-element array, so the boxed result is an array holding
		/// another array rather than the movement's eight entries directly.
		/// </summary>
		public static object Box_Moving(Moving x) {
			return new object[]{ Box_Movement(x.movement) } ;
		}
		public static object Box_DebugCommand(DebugCommand x) {
			return new object[]{ Box_string(x.Args) } ;
		}
		/// <summary>
		/// A message with no fields still boxes to a zero-length object array instead of null, so
		/// it keeps the same array shape as every other message.
		/// </summary>
		public static object Box_LoadCompleteNotification(LoadCompleteNotification x) {
			return new object[]{  } ;
		}
		public static object Box_CompleteAutoCharacterChanging(CompleteAutoCharacterChanging x) {
			return new object[]{  } ;
		}
		/// <summary>
		/// For characterNumber 2 the result is { Box_PlayerID(id), 2 }, with the int boxed by
		/// Box_int.
		/// </summary>
		public static object Box_ChangePlayerCharacter(ChangePlayerCharacter x) {
			return new object[]{ Box_PlayerID(x.id), Box_int(x.characterNumber) } ;
		}
		/// <summary>
		/// Both identifiers here are plain strings rather than PlayerID, so playerID goes through
		/// Box_string. Index 0 holds the player ID and index 1 the auth token.
		/// </summary>
		public static object Box_LoginRequest(LoginRequest x) {
			return new object[]{ Box_string(x.playerID), Box_string(x.authToken) } ;
		}
		public static object Box_LogoutRequest(LogoutRequest x) {
			return new object[]{  } ;
		}
		/// <summary>
		/// Produces nine entries. Position is the only thing that identifies each field, so
		/// reordering, inserting or removing an entry changes the encoding of every later field.
		/// For example, isDirectionalInput sits at index 7 and skillType at index 8.
		/// </summary>
		public static object Box_PlayerAttack(PlayerAttack x) {
			return new object[]{ Box_SkillInstanceID(x.skillInstanceID), Box_NormalAttackID(x.normalAttackId), Box_SkillID(x.skillId), Box_SkillTimelineID(x.skillTimelineID), Box_int(x.combinationStep), Box_SerializedVector3(x.position), Box_Degree(x.angle), Box_bool(x.isDirectionalInput), Box_PlayerSkillType(x.skillType) } ;
		}
		public static object Box_CompleteClientPlayerWarp(CompleteClientPlayerWarp x) {
			return new object[]{  } ;
		}
		/// <summary>
		/// Produces eight entries: it starts with playerID and has no normalAttackId or
		/// combinationStep. Its indices therefore differ from PlayerAttack from index 1 onward,
		/// even where the field names match.
		/// </summary>
		public static object Box_PlayerWaza(PlayerWaza x) {
			return new object[]{ Box_PlayerID(x.playerID), Box_SkillInstanceID(x.skillInstanceID), Box_SkillID(x.skillId), Box_SkillTimelineID(x.skillTimelineID), Box_SerializedVector3(x.position), Box_Degree(x.angle), Box_bool(x.isDirectionalInput), Box_PlayerSkillType(x.skillType) } ;
		}
		public static object Box_BlowStartedByClient(BlowStartedByClient x) {
			return new object[]{  } ;
		}
		public static object Box_BlowFinishedByClient(BlowFinishedByClient x) {
			return new object[]{  } ;
		}
		/// <summary>
		/// Produces two entries: the skill instance ID, and the cancel reason boxed by the
		/// enclosing namespace's Boxers.
		/// </summary>
		public static object Box_SkillCancelRequest(SkillCancelRequest x) {
			return new object[]{ Box_SkillInstanceID(x.skillInstanceID), Box_SkillCancelReason(x.reason) } ;
		}
		/// <summary>
		/// The stamp travels as an IconID boxed by the enclosing namespace's Boxers, next to the
		/// sender's PlayerID at index 0.
		/// </summary>
		public static object Box_EmojiStamp(EmojiStamp x) {
			return new object[]{ Box_PlayerID(x.playerID), Box_IconID(x.emojiStamp) } ;
		}

		/// <summary>
		/// Every message unboxer follows the same pattern. It creates the result first, because an
		/// out parameter must be assigned before its fields can be passed as out arguments. It then
		/// decodes the payload as an array and fills each field from a fixed index. For example,
		/// [p, 40, 100] gives playerID from p, currentAura 40 and maxAura 100. Elements past the
		/// last index read are ignored, and a shorter array makes the indexing fail before the
		/// later fields are set.
		/// </summary>
		public static void Unbox_ChangeAura(out ChangeAura x, IDecoded o) {
			x = new ChangeAura();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.playerID, xs[0]);
			Unbox_int(out x.currentAura, xs[1]);
			Unbox_int(out x.maxAura, xs[2]);
		}
		/// <summary>
		/// The multiplier is read as a float from index 2, after the player and character
		/// identifiers.
		/// </summary>
		public static void Unbox_CharacterNormalAttackSpeedChanged(out CharacterNormalAttackSpeedChanged x, IDecoded o) {
			x = new CharacterNormalAttackSpeedChanged();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.id, xs[0]);
			Unbox_CharacterInstanceId(out x.characterId, xs[1]);
			Unbox_float(out x.multiplier, xs[2]);
		}
		/// <summary>
		/// The id at index 0 is read as a plain string, while the attack-speed message reads the
		/// same position as a PlayerID. Each message's own unboxer decides the type of every
		/// position.
		/// </summary>
		public static void Unbox_CharacterRunSpeedChanged(out CharacterRunSpeedChanged x, IDecoded o) {
			x = new CharacterRunSpeedChanged();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_float(out x.multiplier, xs[1]);
		}
		/// <summary>
		/// Reads four entries: target ID string, character instance, immunity flag, and a float
		/// duration at index 3.
		/// </summary>
		public static void Unbox_CharacterImmune(out CharacterImmune x, IDecoded o) {
			x = new CharacterImmune();
			var xs = o.UnboxArray();
			Unbox_string(out x.targetId, xs[0]);
			Unbox_CharacterInstanceId(out x.characterId, xs[1]);
			Unbox_bool(out x.isImmune, xs[2]);
			Unbox_float(out x.duration, xs[3]);
		}
		/// <summary>
		/// The changed amount goes through the Ap unboxer of the enclosing namespace's Boxers, not
		/// through Unbox_int.
		/// </summary>
		public static void Unbox_ShowApDamageText(out ShowApDamageText x, IDecoded o) {
			x = new ShowApDamageText();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_Ap(out x.changedAp, xs[1]);
		}
		/// <summary>
		/// The changed HP and its sign arrive as separate entries at indices 1 and 2, and the
		/// janken superiority at index 3 is decoded by the enclosing namespace's Boxers.
		/// </summary>
		public static void Unbox_ShowDamageText(out ShowDamageText x, IDecoded o) {
			x = new ShowDamageText();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_int(out x.changedHp, xs[1]);
			Unbox_HpChangingSign(out x.sign, xs[2]);
			Unbox_JankenSuperiority(out x.jankenSuperiority, xs[3]);
		}
		/// <summary>
		/// Reads thirteen entries, indices 0 to 12, with the result code first. The declared type
		/// of status at index 9 picks the single or array overload of Unbox_SyncCharacterStatus.
		/// The array overload yields one SyncCharacterStatus per encoded element.
		/// </summary>
		public static void Unbox_SyncMyCharacter(out SyncMyCharacter x, IDecoded o) {
			x = new SyncMyCharacter();
			var xs = o.UnboxArray();
			Unbox_SyncMyCharacterResult(out x.result, xs[0]);
			Unbox_PlayerID(out x.playerID, xs[1]);
			Unbox_uint(out x.networkID, xs[2]);
			Unbox_string(out x.playerName, xs[3]);
			Unbox_Ap(out x.currentAp, xs[4]);
			Unbox_int(out x.currentCharacterOrder, xs[5]);
			Unbox_bool(out x.isImmune, xs[6]);
			Unbox_SerializedVector3(out x.position, xs[7]);
			Unbox_float(out x.angle, xs[8]);
			Unbox_SyncCharacterStatus(out x.status, xs[9]);
			Unbox_int(out x.teamNumber, xs[10]);
			Unbox_IdentificationFriendOrFoe(out x.identification, xs[11]);
			Unbox_QuestBgmType(out x.currentBgm, xs[12]);
		}
		/// <summary>
		/// The single entry at index 0 holds the characters. The declared type of the characters
		/// field picks the scalar or array overload of Unbox_OtherCharacter, and the array overload
		/// yields one OtherCharacter per encoded element, including none for an empty array.
		/// </summary>
		public static void Unbox_EarlierOtherCharacters(out EarlierOtherCharacters x, IDecoded o) {
			x = new EarlierOtherCharacters();
			var xs = o.UnboxArray();
			Unbox_OtherCharacter(out x.characters, xs[0]);
		}
		/// <summary>
		/// Uses the same OtherCharacter layout of fourteen entries, nested one level down at index
		/// 0.
		/// </summary>
		public static void Unbox_NewCharacter(out NewCharacter x, IDecoded o) {
			x = new NewCharacter();
			var xs = o.UnboxArray();
			Unbox_OtherCharacter(out x.character, xs[0]);
		}
		public static void Unbox_OtherMoving(out OtherMoving x, IDecoded o) {
			x = new OtherMoving();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.playerID, xs[0]);
			Unbox_Movement(out x.movement, xs[1]);
		}
		/// <summary>
		/// The result flag comes first, then the error text, then the command name.
		/// </summary>
		public static void Unbox_ReplyDebugCommand(out ReplyDebugCommand x, IDecoded o) {
			x = new ReplyDebugCommand();
			var xs = o.UnboxArray();
			Unbox_bool(out x.result, xs[0]);
			Unbox_string(out x.error, xs[1]);
			Unbox_string(out x.commandName, xs[2]);
		}
		public static void Unbox_ErrorMessage(out ErrorMessage x, IDecoded o) {
			x = new ErrorMessage();
			var xs = o.UnboxArray();
			Unbox_string(out x.errorMessage, xs[0]);
		}
		/// <summary>
		/// Reads four entries. The target type at index 3 is cast from an int, so the value is not
		/// checked against the enum's named members.
		/// </summary>
		public static void Unbox_VisibleEnemyTarget(out VisibleEnemyTarget x, IDecoded o) {
			x = new VisibleEnemyTarget();
			var xs = o.UnboxArray();
			Unbox_string(out x.enemyID, xs[0]);
			Unbox_string(out x.targetID, xs[1]);
			Unbox_SerializedVector3(out x.targetPosition, xs[2]);
			Unbox_TargetType(out x.targetType, xs[3]);
		}
		/// <summary>
		/// Reads seven entries. The three HP values at indices 3 to 5 are unsigned and read with
		/// UnboxUInt, and the sign comes last at index 6.
		/// </summary>
		public static void Unbox_BarrierHpChanged(out BarrierHpChanged x, IDecoded o) {
			x = new BarrierHpChanged();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_CharacterInstanceId(out x.characterId, xs[1]);
			Unbox_EnchantInstanceID(out x.enchantInstanceId, xs[2]);
			Unbox_uint(out x.currentHp, xs[3]);
			Unbox_uint(out x.maxHp, xs[4]);
			Unbox_uint(out x.changedHp, xs[5]);
			Unbox_HpChangingSign(out x.sign, xs[6]);
		}
		/// <summary>
		/// Shares its first five positions with ActivateEnchant; this message stops after hasRange
		/// at index 4.
		/// </summary>
		public static void Unbox_StartingEnchant(out StartingEnchant x, IDecoded o) {
			x = new StartingEnchant();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_CharacterInstanceId(out x.characterId, xs[1]);
			Unbox_EnchantInstanceID(out x.enchantInstanceID, xs[2]);
			Unbox_EnchantID(out x.enchantID, xs[3]);
			Unbox_bool(out x.hasRange, xs[4]);
		}
		/// <summary>
		/// Extends the StartingEnchant layout with category at index 5 and elapsed time at index 6.
		/// </summary>
		public static void Unbox_ActivateEnchant(out ActivateEnchant x, IDecoded o) {
			x = new ActivateEnchant();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_CharacterInstanceId(out x.characterId, xs[1]);
			Unbox_EnchantInstanceID(out x.enchantInstanceID, xs[2]);
			Unbox_EnchantID(out x.enchantID, xs[3]);
			Unbox_bool(out x.hasRange, xs[4]);
			Unbox_EnchantCategory(out x.category, xs[5]);
			Unbox_Milliseconds(out x.elapsed, xs[6]);
		}
		/// <summary>
		/// Index 3 is an effect ID string here, where the starting and activating messages carry an
		/// EnchantID, so the two layouts diverge after index 2.
		/// </summary>
		public static void Unbox_InactivateEnchant(out InactivateEnchant x, IDecoded o) {
			x = new InactivateEnchant();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_CharacterInstanceId(out x.characterId, xs[1]);
			Unbox_EnchantInstanceID(out x.enchantInstanceID, xs[2]);
			Unbox_string(out x.effectId, xs[3]);
			Unbox_Milliseconds(out x.effectTime, xs[4]);
		}
		public static void Unbox_FinishingEnchant(out FinishingEnchant x, IDecoded o) {
			x = new FinishingEnchant();
			var xs = o.UnboxArray();
			Unbox_EnchantInstanceID(out x.enchantInstanceID, xs[0]);
		}
		/// <summary>
		/// The enchants at index 1 go through Unbox_EnchantData. The declared type of enchants
		/// picks the single unboxer or the array overload that maps each element.
		/// </summary>
		public static void Unbox_ExistingEnchants(out ExistingEnchants x, IDecoded o) {
			x = new ExistingEnchants();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.playerId, xs[0]);
			Unbox_EnchantData(out x.enchants, xs[1]);
		}
		public static void Unbox_SpecialHitEffect(out SpecialHitEffect x, IDecoded o) {
			x = new SpecialHitEffect();
			var xs = o.UnboxArray();
			Unbox_string(out x.characterId, xs[0]);
			Unbox_string(out x.effect, xs[1]);
			Unbox_Milliseconds(out x.duration, xs[2]);
		}
		public static void Unbox_EnchantReactionEffect(out EnchantReactionEffect x, IDecoded o) {
			x = new EnchantReactionEffect();
			var xs = o.UnboxArray();
			Unbox_string(out x.characterId, xs[0]);
			Unbox_EnchantReactionEffectType(out x.type, xs[1]);
		}
		/// <summary>
		/// Start and end of full resistance share one layout: a character ID string, then a
		/// resistance ID string.
		/// </summary>
		public static void Unbox_StartFullResistible(out StartFullResistible x, IDecoded o) {
			x = new StartFullResistible();
			var xs = o.UnboxArray();
			Unbox_string(out x.characterId, xs[0]);
			Unbox_string(out x.resistanceId, xs[1]);
		}
		public static void Unbox_EndFullResistible(out EndFullResistible x, IDecoded o) {
			x = new EndFullResistible();
			var xs = o.UnboxArray();
			Unbox_string(out x.characterId, xs[0]);
			Unbox_string(out x.resistanceId, xs[1]);
		}
		/// <summary>
		/// Reads seven entries. Current and maximum counts are unsigned, and the elapsed and finish
		/// times are Milliseconds values decoded by the enclosing namespace's Boxers.
		/// </summary>
		public static void Unbox_TimeLimitEnchantCount(out TimeLimitEnchantCount x, IDecoded o) {
			x = new TimeLimitEnchantCount();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_CharacterInstanceId(out x.characterId, xs[1]);
			Unbox_EnchantInstanceID(out x.enchantInstanceId, xs[2]);
			Unbox_uint(out x.currentCount, xs[3]);
			Unbox_uint(out x.maxCount, xs[4]);
			Unbox_Milliseconds(out x.elapsedTime, xs[5]);
			Unbox_Milliseconds(out x.finishTime, xs[6]);
		}
		public static void Unbox_FinishTimeLimitEnchant(out FinishTimeLimitEnchant x, IDecoded o) {
			x = new FinishTimeLimitEnchant();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_CharacterInstanceId(out x.characterId, xs[1]);
			Unbox_EnchantInstanceID(out x.enchantInstanceId, xs[2]);
			Unbox_bool(out x.prevention, xs[3]);
		}
		/// <summary>
		/// Maximum HP is read before current HP here (indices 3 and 4), while CharacterStatus reads
		/// current before maximum. Each layout has to be followed as written.
		/// </summary>
		public static void Unbox_EnemySpawned(out EnemySpawned x, IDecoded o) {
			x = new EnemySpawned();
			var xs = o.UnboxArray();
			Unbox_string(out x.instanceID, xs[0]);
			Unbox_string(out x.enemyID, xs[1]);
			Unbox_SerializedTransform(out x.transform, xs[2]);
			Unbox_HitPoint(out x.maxHP, xs[3]);
			Unbox_HitPoint(out x.currentHP, xs[4]);
			Unbox_bool(out x.isBoss, xs[5]);
		}
		public static void Unbox_EnemyMoved(out EnemyMoved x, IDecoded o) {
			x = new EnemyMoved();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_Movement(out x.movement, xs[1]);
		}
		/// <summary>
		/// Uses the same three-entry layout as the KilledEnemy value type further down: instance
		/// ID, master ID, then the attacking player.
		/// </summary>
		public static void Unbox_EnemyKilled(out EnemyKilled x, IDecoded o) {
			x = new EnemyKilled();
			var xs = o.UnboxArray();
			Unbox_string(out x.killedEnemyID, xs[0]);
			Unbox_string(out x.killedEnemyMasterID, xs[1]);
			Unbox_PlayerID(out x.attackedPlayerID, xs[2]);
		}
		/// <summary>
		/// Reads eleven entries. The receiver's and invoker's friend-or-foe values sit last, at
		/// indices 9 and 10.
		/// </summary>
		public static void Unbox_HitPlayerSkill(out HitPlayerSkill x, IDecoded o) {
			x = new HitPlayerSkill();
			var xs = o.UnboxArray();
			Unbox_string(out x.receiverID, xs[0]);
			Unbox_string(out x.invokerID, xs[1]);
			Unbox_int(out x.changedHp, xs[2]);
			Unbox_bool(out x.isNormalAttack, xs[3]);
			Unbox_bool(out x.hasCounterStun, xs[4]);
			Unbox_string(out x.hitEffectID, xs[5]);
			Unbox_bool(out x.isCritical, xs[6]);
			Unbox_JankenSuperiority(out x.jankenSuperiority, xs[7]);
			Unbox_SkillCooperativeId(out x.skillCooperativeId, xs[8]);
			Unbox_IdentificationFriendOrFoe(out x.receiverIff, xs[9]);
			Unbox_IdentificationFriendOrFoe(out x.invokerIff, xs[10]);
		}
		/// <summary>
		/// Follows maximum-before-current order, like EnemySpawned, with the sign at index 3.
		/// </summary>
		public static void Unbox_ChangeEnemyHitPoint(out ChangeEnemyHitPoint x, IDecoded o) {
			x = new ChangeEnemyHitPoint();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_HitPoint(out x.maxHP, xs[1]);
			Unbox_HitPoint(out x.currentHP, xs[2]);
			Unbox_HpChangingSign(out x.sign, xs[3]);
		}
		/// <summary>
		/// The declared type of targets picks which Unbox_string overload reads index 1, either the
		/// single string or the element-by-element array version.
		/// </summary>
		public static void Unbox_ChangeEnemyTargets(out ChangeEnemyTargets x, IDecoded o) {
			x = new ChangeEnemyTargets();
			var xs = o.UnboxArray();
			Unbox_uint(out x.networkID, xs[0]);
			Unbox_string(out x.targets, xs[1]);
		}
		/// <summary>
		/// Reads three entries: the skit ID, elapsed Milliseconds and a frozen flag.
		/// </summary>
		public static void Unbox_PlayBattleSkit(out PlayBattleSkit x, IDecoded o) {
			x = new PlayBattleSkit();
			var xs = o.UnboxArray();
			Unbox_BattleSkitId(out x.id, xs[0]);
			Unbox_Milliseconds(out x.elapsed, xs[1]);
			Unbox_bool(out x.hasFrozen, xs[2]);
		}
		public static void Unbox_CancelBattleSkit(out CancelBattleSkit x, IDecoded o) {
			x = new CancelBattleSkit();
			var xs = o.UnboxArray();
			Unbox_BattleSkitId(out x.id, xs[0]);
		}
		public static void Unbox_ChangeBgm(out ChangeBgm x, IDecoded o) {
			x = new ChangeBgm();
			var xs = o.UnboxArray();
			Unbox_QuestBgmType(out x.bgmType, xs[0]);
		}
		/// <summary>
		/// The moving list at index 2 goes through Unbox_PresentationCameraMoving, whose scalar or
		/// array overload is chosen by the declared type of movingList. It sits between the float
		/// at index 1 and the elapsed float at index 3.
		/// </summary>
		public static void Unbox_PresentationCameraActivation(out PresentationCameraActivation x, IDecoded o) {
			x = new PresentationCameraActivation();
			var xs = o.UnboxArray();
			Unbox_bool(out x.isFixed, xs[0]);
			Unbox_float(out x.lastMovingDuration, xs[1]);
			Unbox_PresentationCameraMoving(out x.movingList, xs[2]);
			Unbox_float(out x.elapsed, xs[3]);
		}
		/// <summary>
		/// The single entry is itself a seven-entry StageCamera array, so the payload is an array
		/// nested inside an array.
		/// </summary>
		public static void Unbox_StageCameraSetting(out StageCameraSetting x, IDecoded o) {
			x = new StageCameraSetting();
			var xs = o.UnboxArray();
			Unbox_StageCamera(out x.cameraSetting, xs[0]);
		}
		/// <summary>
		/// The Y offset at index 1 comes before the X offset at index 2.
		/// </summary>
		public static void Unbox_CountDownObjectNotification(out CountDownObjectNotification x, IDecoded o) {
			x = new CountDownObjectNotification();
			var xs = o.UnboxArray();
			Unbox_string(out x.text, xs[0]);
			Unbox_float(out x.offsetY, xs[1]);
			Unbox_float(out x.offsetX, xs[2]);
			Unbox_float(out x.countTime, xs[3]);
		}
		public static void Unbox_PlayDirection(out PlayDirection x, IDecoded o) {
			x = new PlayDirection();
			var xs = o.UnboxArray();
			Unbox_DirectionPlayType(out x.playType, xs[0]);
		}
		public static void Unbox_DropNotification(out DropNotification x, IDecoded o) {
			x = new DropNotification();
			var xs = o.UnboxArray();
			Unbox_ContainerType(out x.containerType, xs[0]);
			Unbox_SerializedVector3(out x.position, xs[1]);
		}
		public static void Unbox_EnableWayPoint(out EnableWayPoint x, IDecoded o) {
			x = new EnableWayPoint();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_SerializedVector3(out x.position, xs[1]);
			Unbox_GuideAutoMovePriority(out x.autoMovePriority, xs[2]);
		}
		public static void Unbox_NextWayPoint(out NextWayPoint x, IDecoded o) {
			x = new NextWayPoint();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_SerializedVector3(out x.position, xs[1]);
			Unbox_GuideAutoMovePriority(out x.autoMovePriority, xs[2]);
		}
		public static void Unbox_DisableWayPoint(out DisableWayPoint x, IDecoded o) {
			x = new DisableWayPoint();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
		}
		public static void Unbox_ChangeJoiningLimit(out ChangeJoiningLimit x, IDecoded o) {
			x = new ChangeJoiningLimit();
			var xs = o.UnboxArray();
			Unbox_bool(out x.joiningLimit, xs[0]);
		}
		/// <summary>
		/// The decoded array is discarded and no element is read, so an empty encoded array is
		/// enough for this message.
		/// </summary>
		public static void Unbox_QuestStartPerformanceNotification(out QuestStartPerformanceNotification x, IDecoded o) {
			x = new QuestStartPerformanceNotification();
			var xs = o.UnboxArray();
		}
		public static void Unbox_SceneTranslationNotification(out SceneTranslationNotification x, IDecoded o) {
			x = new SceneTranslationNotification();
			var xs = o.UnboxArray();
			Unbox_string(out x.sceneName, xs[0]);
		}
		/// <summary>
		/// Reads two entries: the display flag, then the count time as a float.
		/// </summary>
		public static void Unbox_DisplayTimerObjectNotification(out DisplayTimerObjectNotification x, IDecoded o) {
			x = new DisplayTimerObjectNotification();
			var xs = o.UnboxArray();
			Unbox_bool(out x.display, xs[0]);
			Unbox_float(out x.countTime, xs[1]);
		}
		/// <summary>
		/// The icon type at index 1 comes before the pointing type at index 2, and both are cast
		/// from ints.
		/// </summary>
		public static void Unbox_EnableUiPointing(out EnableUiPointing x, IDecoded o) {
			x = new EnableUiPointing();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_UiPointingIconType(out x.iconType, xs[1]);
			Unbox_UiPointingType(out x.type, xs[2]);
			Unbox_SerializedVector3(out x.offset, xs[3]);
		}
		public static void Unbox_DisableUiPointing(out DisableUiPointing x, IDecoded o) {
			x = new DisableUiPointing();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
		}
		/// <summary>
		/// Reads nine entries. Model and collision at indices 1 and 2 are two-entry nested arrays,
		/// and maximum HP is read before current HP.
		/// </summary>
		public static void Unbox_ObstacleSpawned(out ObstacleSpawned x, IDecoded o) {
			x = new ObstacleSpawned();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_ObstacleModel(out x.model, xs[1]);
			Unbox_ObstacleCollision(out x.collision, xs[2]);
			Unbox_bool(out x.hasHP, xs[3]);
			Unbox_bool(out x.hasHate, xs[4]);
			Unbox_HitPoint(out x.maxHP, xs[5]);
			Unbox_HitPoint(out x.currentHP, xs[6]);
			Unbox_IdentificationFriendOrFoe(out x.iff, xs[7]);
			Unbox_AutoTargetType(out x.autoTargetType, xs[8]);
		}
		/// <summary>
		/// Reads four entries. Maximum HP comes before current HP, and the hit effect ID string
		/// comes last.
		/// </summary>
		public static void Unbox_ChangeObstacleHitPoint(out ChangeObstacleHitPoint x, IDecoded o) {
			x = new ChangeObstacleHitPoint();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_HitPoint(out x.maxHP, xs[1]);
			Unbox_HitPoint(out x.currentHP, xs[2]);
			Unbox_string(out x.hitEffectID, xs[3]);
		}
		public static void Unbox_ObstacleDestroyed(out ObstacleDestroyed x, IDecoded o) {
			x = new ObstacleDestroyed();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
		}
		/// <summary>
		/// Reads five entries. Index 0 is a launch instance ID and index 1 a skill instance ID,
		/// which are two different identifier types.
		/// </summary>
		public static void Unbox_CancelPlayerWaza(out CancelPlayerWaza x, IDecoded o) {
			x = new CancelPlayerWaza();
			var xs = o.UnboxArray();
			Unbox_SkillLaunchInstanceID(out x.skillLaunchInstanceID, xs[0]);
			Unbox_SkillInstanceID(out x.skillInstanceID, xs[1]);
			Unbox_SkillCancelReason(out x.reason, xs[2]);
			Unbox_bool(out x.isStandAloneSkill, xs[3]);
			Unbox_PlayerSkillType(out x.skillType, xs[4]);
		}
		/// <summary>
		/// Reads six entries. Maximum HP comes before current HP, followed by the down flag and the
		/// sign.
		/// </summary>
		public static void Unbox_ChangeHitPoint(out ChangeHitPoint x, IDecoded o) {
			x = new ChangeHitPoint();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.id, xs[0]);
			Unbox_CharacterInstanceId(out x.characterID, xs[1]);
			Unbox_HitPoint(out x.maxHP, xs[2]);
			Unbox_HitPoint(out x.currentHP, xs[3]);
			Unbox_bool(out x.down, xs[4]);
			Unbox_HpChangingSign(out x.sign, xs[5]);
		}
		/// <summary>
		/// The skills at index 3 go through Unbox_SkillID. The declared type of skills picks the
		/// single or the array overload forwarded to the enclosing namespace's Boxers.
		/// </summary>
		public static void Unbox_ChangeNormalAttack(out ChangeNormalAttack x, IDecoded o) {
			x = new ChangeNormalAttack();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.playerId, xs[0]);
			Unbox_CharacterInstanceId(out x.characterId, xs[1]);
			Unbox_NormalAttackID(out x.normalAttackId, xs[2]);
			Unbox_SkillID(out x.skills, xs[3]);
		}
		public static void Unbox_SyncOtherPlayerCharacter(out SyncOtherPlayerCharacter x, IDecoded o) {
			x = new SyncOtherPlayerCharacter();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.playerID, xs[0]);
			Unbox_uint(out x.networkID, xs[1]);
			Unbox_int(out x.characterNumber, xs[2]);
		}
		/// <summary>
		/// Reads six entries. The cooldown is a Milliseconds value at index 3, and the skill ID
		/// comes last at index 5.
		/// </summary>
		public static void Unbox_ChangeSkillCoolDown(out ChangeSkillCoolDown x, IDecoded o) {
			x = new ChangeSkillCoolDown();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.playerId, xs[0]);
			Unbox_CharacterInstanceId(out x.characterId, xs[1]);
			Unbox_SkillCoolDownId(out x.cooldownId, xs[2]);
			Unbox_Milliseconds(out x.cooldown, xs[3]);
			Unbox_PlayerSkillType(out x.skillType, xs[4]);
			Unbox_SkillID(out x.skillId, xs[5]);
		}
		/// <summary>
		/// The skill at index 2 is a nested four-entry PlayerSkill array, and the icon ID string
		/// follows at index 3.
		/// </summary>
		public static void Unbox_ChangeSpecialSkill(out ChangeSpecialSkill x, IDecoded o) {
			x = new ChangeSpecialSkill();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.playerId, xs[0]);
			Unbox_CharacterInstanceId(out x.characterId, xs[1]);
			Unbox_PlayerSkill(out x.skill, xs[2]);
			Unbox_string(out x.iconId, xs[3]);
		}
		/// <summary>
		/// The recovery amount is a float, while current HP uses the HitPoint unboxer.
		/// </summary>
		public static void Unbox_ChangeWaitingRecovery(out ChangeWaitingRecovery x, IDecoded o) {
			x = new ChangeWaitingRecovery();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.playerId, xs[0]);
			Unbox_CharacterInstanceId(out x.characterId, xs[1]);
			Unbox_HitPoint(out x.currentHP, xs[2]);
			Unbox_float(out x.recoveryAmount, xs[3]);
		}
		/// <summary>
		/// The changed HP comes first and the player ID second, the reverse of most messages here,
		/// which lead with an identifier.
		/// </summary>
		public static void Unbox_HitEnemySkill(out HitEnemySkill x, IDecoded o) {
			x = new HitEnemySkill();
			var xs = o.UnboxArray();
			Unbox_int(out x.changedHp, xs[0]);
			Unbox_PlayerID(out x.id, xs[1]);
			Unbox_bool(out x.isNormalAttack, xs[2]);
			Unbox_bool(out x.hasCounterStun, xs[3]);
			Unbox_string(out x.hitEffectID, xs[4]);
			Unbox_bool(out x.isCritical, xs[5]);
		}
		/// <summary>
		/// Reads six entries with the success flag first. resourceListRawJson is taken as a plain
		/// string; this method does not parse its contents.
		/// </summary>
		public static void Unbox_LoginResult(out LoginResult x, IDecoded o) {
			x = new LoginResult();
			var xs = o.UnboxArray();
			Unbox_bool(out x.success, xs[0]);
			Unbox_LoginResultReason(out x.reason, xs[1]);
			Unbox_PlayerID(out x.playerID, xs[2]);
			Unbox_uint(out x.networkID, xs[3]);
			Unbox_string(out x.mapName, xs[4]);
			Unbox_string(out x.resourceListRawJson, xs[5]);
		}
		public static void Unbox_LogoutCharacter(out LogoutCharacter x, IDecoded o) {
			x = new LogoutCharacter();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.playerID, xs[0]);
		}
		public static void Unbox_MultipleLoginDetection(out MultipleLoginDetection x, IDecoded o) {
			x = new MultipleLoginDetection();
			var xs = o.UnboxArray();
			Unbox_uint(out x.networkId, xs[0]);
		}
		/// <summary>
		/// Uses the boxed PlayerAttack layout with the player ID inserted at index 1. Every later
		/// field shifts by one, so normalAttackId is read from index 2 here but sits at index 1 in
		/// the outgoing request.
		/// </summary>
		public static void Unbox_SyncPlayerAttack(out SyncPlayerAttack x, IDecoded o) {
			x = new SyncPlayerAttack();
			var xs = o.UnboxArray();
			Unbox_SkillInstanceID(out x.skillInstanceID, xs[0]);
			Unbox_PlayerID(out x.id, xs[1]);
			Unbox_NormalAttackID(out x.normalAttackId, xs[2]);
			Unbox_SkillID(out x.skillId, xs[3]);
			Unbox_SkillTimelineID(out x.skillTimelineID, xs[4]);
			Unbox_int(out x.combinationStep, xs[5]);
			Unbox_SerializedVector3(out x.position, xs[6]);
			Unbox_Degree(out x.angle, xs[7]);
			Unbox_bool(out x.isDirectionalInput, xs[8]);
			Unbox_PlayerSkillType(out x.skillType, xs[9]);
		}
		/// <summary>
		/// Reads two character instance IDs, the current one at index 1 and the changing one at
		/// index 2, then position, angle and the knocked-out flag.
		/// </summary>
		public static void Unbox_PlayerCharacterDown(out PlayerCharacterDown x, IDecoded o) {
			x = new PlayerCharacterDown();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.id, xs[0]);
			Unbox_CharacterInstanceId(out x.characterId, xs[1]);
			Unbox_CharacterInstanceId(out x.changingCharacterId, xs[2]);
			Unbox_SerializedVector3(out x.position, xs[3]);
			Unbox_Degree(out x.angle, xs[4]);
			Unbox_bool(out x.isKnockedOut, xs[5]);
		}
		public static void Unbox_SyncPlayerChargeB(out SyncPlayerChargeB x, IDecoded o) {
			x = new SyncPlayerChargeB();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.playerID, xs[0]);
			Unbox_SkillLaunchInstanceID(out x.skillLaunchInstanceID, xs[1]);
			Unbox_SkillID(out x.skillID, xs[2]);
			Unbox_Degree(out x.angle, xs[3]);
		}
		/// <summary>
		/// Matches SyncPlayerChargeB but inserts an int number at index 3, which moves the angle
		/// from index 3 to index 4.
		/// </summary>
		public static void Unbox_SyncPlayerChargeBFinished(out SyncPlayerChargeBFinished x, IDecoded o) {
			x = new SyncPlayerChargeBFinished();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.playerID, xs[0]);
			Unbox_SkillLaunchInstanceID(out x.skillLaunchInstanceID, xs[1]);
			Unbox_SkillID(out x.skillID, xs[2]);
			Unbox_int(out x.number, xs[3]);
			Unbox_Degree(out x.angle, xs[4]);
		}
		/// <summary>
		/// Reads five entries. Maximum HP comes before current HP, then position and angle.
		/// </summary>
		public static void Unbox_PlayerReturnToBattle(out PlayerReturnToBattle x, IDecoded o) {
			x = new PlayerReturnToBattle();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.id, xs[0]);
			Unbox_HitPoint(out x.maxHP, xs[1]);
			Unbox_HitPoint(out x.currentHP, xs[2]);
			Unbox_SerializedVector3(out x.position, xs[3]);
			Unbox_Degree(out x.angle, xs[4]);
		}
		/// <summary>
		/// The positions go through Unbox_Reposition. The declared type of positions picks the
		/// single unboxer or the array overload, which yields one Reposition per encoded element.
		/// </summary>
		public static void Unbox_Warp(out Warp x, IDecoded o) {
			x = new Warp();
			var xs = o.UnboxArray();
			Unbox_Reposition(out x.positions, xs[0]);
		}
		/// <summary>
		/// Reads twelve entries. The player ID is a plain string here, and elapsed Milliseconds at
		/// index 2 precedes the skill ID.
		/// </summary>
		public static void Unbox_SyncPlayerWaza(out SyncPlayerWaza x, IDecoded o) {
			x = new SyncPlayerWaza();
			var xs = o.UnboxArray();
			Unbox_string(out x.playerID, xs[0]);
			Unbox_SkillInstanceID(out x.skillInstanceID, xs[1]);
			Unbox_Milliseconds(out x.elapsed, xs[2]);
			Unbox_SkillID(out x.skillId, xs[3]);
			Unbox_SkillTimelineID(out x.skillTimelineID, xs[4]);
			Unbox_SerializedVector3(out x.position, xs[5]);
			Unbox_Degree(out x.angle, xs[6]);
			Unbox_bool(out x.isDirectionalInput, xs[7]);
			Unbox_PlayerSkillType(out x.skillType, xs[8]);
			Unbox_SkillTrigger(out x.skillTrigger, xs[9]);
			Unbox_IdentificationFriendOrFoe(out x.identificationFriendOrFoe, xs[10]);
			Unbox_bool(out x.isStandAloneSkill, xs[11]);
		}
		public static void Unbox_SyncPlayerPosition(out SyncPlayerPosition x, IDecoded o) {
			x = new SyncPlayerPosition();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.id, xs[0]);
			Unbox_PlayerPosition(out x.position, xs[1]);
		}
		public static void Unbox_PvPFinished(out PvPFinished x, IDecoded o) {
			x = new PvPFinished();
			var xs = o.UnboxArray();
			Unbox_IdentificationFriendOrFoe(out x.losingTeam, xs[0]);
		}
		/// <summary>
		/// The decoded array is discarded, so any array, even an empty one, decodes to a PvPStart
		/// with default fields.
		/// </summary>
		public static void Unbox_PvPStart(out PvPStart x, IDecoded o) {
			x = new PvPStart();
			var xs = o.UnboxArray();
		}
		/// <summary>
		/// The declared types of killedEnemy and playerDamageRanking pick the scalar or array
		/// overloads of Unbox_KilledEnemy and Unbox_PlayerID.
		/// </summary>
		public static void Unbox_QuestFinishNotification(out QuestFinishNotification x, IDecoded o) {
			x = new QuestFinishNotification();
			var xs = o.UnboxArray();
			Unbox_bool(out x.cleared, xs[0]);
			Unbox_SkitID(out x.skitID, xs[1]);
			Unbox_KilledEnemy(out x.killedEnemy, xs[2]);
			Unbox_float(out x.clearTime, xs[3]);
			Unbox_PlayerID(out x.playerDamageRanking, xs[4]);
		}
		/// <summary>
		/// No field is read; the result is a new instance with default values.
		/// </summary>
		public static void Unbox_CompleteToCalculateQuestResult(out CompleteToCalculateQuestResult x, IDecoded o) {
			x = new CompleteToCalculateQuestResult();
			var xs = o.UnboxArray();
		}
		/// <summary>
		/// No field is read; the result is a new instance with default values.
		/// </summary>
		public static void Unbox_StartQuestTimer(out StartQuestTimer x, IDecoded o) {
			x = new StartQuestTimer();
			var xs = o.UnboxArray();
		}
		public static void Unbox_SyncQuestElapsedTime(out SyncQuestElapsedTime x, IDecoded o) {
			x = new SyncQuestElapsedTime();
			var xs = o.UnboxArray();
			Unbox_float(out x.elapsedTime, xs[0]);
		}
		/// <summary>
		/// Reads ten entries, with three Milliseconds values at indices 4, 5 and 8, and ends with
		/// the dead flag at index 9.
		/// </summary>
		public static void Unbox_SyncBlow(out SyncBlow x, IDecoded o) {
			x = new SyncBlow();
			var xs = o.UnboxArray();
			Unbox_string(out x.characterID, xs[0]);
			Unbox_SerializedVector3(out x.position, xs[1]);
			Unbox_SerializedVector3(out x.distance, xs[2]);
			Unbox_Degree(out x.angle, xs[3]);
			Unbox_Milliseconds(out x.duration, xs[4]);
			Unbox_Milliseconds(out x.elapsed, xs[5]);
			Unbox_BlowType(out x.blowType, xs[6]);
			Unbox_bool(out x.down, xs[7]);
			Unbox_Milliseconds(out x.downDuration, xs[8]);
			Unbox_bool(out x.dead, xs[9]);
		}
		public static void Unbox_CancelBlow(out CancelBlow x, IDecoded o) {
			x = new CancelBlow();
			var xs = o.UnboxArray();
			Unbox_string(out x.characterID, xs[0]);
			Unbox_SerializedVector3(out x.position, xs[1]);
			Unbox_Degree(out x.angle, xs[2]);
		}
		/// <summary>
		/// Reads four entries, ending with the stun duration in Milliseconds.
		/// </summary>
		public static void Unbox_CancelEnemySkill(out CancelEnemySkill x, IDecoded o) {
			x = new CancelEnemySkill();
			var xs = o.UnboxArray();
			Unbox_string(out x.enemyID, xs[0]);
			Unbox_SerializedVector3(out x.position, xs[1]);
			Unbox_Degree(out x.angle, xs[2]);
			Unbox_Milliseconds(out x.stunDuration, xs[3]);
		}
		public static void Unbox_CancelSkillService(out CancelSkillService x, IDecoded o) {
			x = new CancelSkillService();
			var xs = o.UnboxArray();
			Unbox_SkillServiceInstanceID(out x.skillServiceInstanceID, xs[0]);
		}
		public static void Unbox_FluctuatingCooldownNotification(out FluctuatingCooldownNotification x, IDecoded o) {
			x = new FluctuatingCooldownNotification();
			var xs = o.UnboxArray();
			Unbox_uint(out x.networkID, xs[0]);
			Unbox_float(out x.value, xs[1]);
		}
		public static void Unbox_HitStopNotification(out HitStopNotification x, IDecoded o) {
			x = new HitStopNotification();
			var xs = o.UnboxArray();
			Unbox_SkillInstanceID(out x.skillInstanceID, xs[0]);
			Unbox_float(out x.hitStopDuration, xs[1]);
		}
		/// <summary>
		/// Reads six entries: a uint network ID, then five floats in the order time, strength X,
		/// strength Y, count X, count Y.
		/// </summary>
		public static void Unbox_ImpactShakeNotification(out ImpactShakeNotification x, IDecoded o) {
			x = new ImpactShakeNotification();
			var xs = o.UnboxArray();
			Unbox_uint(out x.networkID, xs[0]);
			Unbox_float(out x.time, xs[1]);
			Unbox_float(out x.strengthX, xs[2]);
			Unbox_float(out x.strengthY, xs[3]);
			Unbox_float(out x.countX, xs[4]);
			Unbox_float(out x.countY, xs[5]);
		}
		/// <summary>
		/// Reads nine entries. Width, length and radius are all read whatever the hit shape type
		/// is, so every shape has to send all three values.
		/// </summary>
		public static void Unbox_ShowPredictive(out ShowPredictive x, IDecoded o) {
			x = new ShowPredictive();
			var xs = o.UnboxArray();
			Unbox_string(out x.instanceId, xs[0]);
			Unbox_string(out x.invokerId, xs[1]);
			Unbox_string(out x.ownerId, xs[2]);
			Unbox_SkillHitShapeType(out x.hitShapeType, xs[3]);
			Unbox_float(out x.width, xs[4]);
			Unbox_float(out x.length, xs[5]);
			Unbox_float(out x.radius, xs[6]);
			Unbox_float(out x.startTime, xs[7]);
			Unbox_float(out x.durationTime, xs[8]);
		}
		public static void Unbox_StayingStraightMoving(out StayingStraightMoving x, IDecoded o) {
			x = new StayingStraightMoving();
			var xs = o.UnboxArray();
			Unbox_SkillInstanceID(out x.skillInstanceId, xs[0]);
			Unbox_float(out x.startTime, xs[1]);
			Unbox_SerializedVector3(out x.position, xs[2]);
			Unbox_Degree(out x.angle, xs[3]);
		}
		public static void Unbox_SyncEmojiStamp(out SyncEmojiStamp x, IDecoded o) {
			x = new SyncEmojiStamp();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.playerID, xs[0]);
			Unbox_IconID(out x.emojiStamp, xs[1]);
		}
		/// <summary>
		/// Obstacle and enemy stamps share one three-entry layout: an id string, an icon ID, and
		/// the remaining time as a float.
		/// </summary>
		public static void Unbox_SyncObstacleEmojiStamp(out SyncObstacleEmojiStamp x, IDecoded o) {
			x = new SyncObstacleEmojiStamp();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_IconID(out x.emojiStamp, xs[1]);
			Unbox_float(out x.remainTime, xs[2]);
		}
		public static void Unbox_SyncEnemyEmojiStamp(out SyncEnemyEmojiStamp x, IDecoded o) {
			x = new SyncEnemyEmojiStamp();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_IconID(out x.emojiStamp, xs[1]);
			Unbox_float(out x.remainTime, xs[2]);
		}
		/// <summary>
		/// The declared type of messageList picks which Unbox_string overload reads index 1.
		/// </summary>
		public static void Unbox_TelopMessage(out TelopMessage x, IDecoded o) {
			x = new TelopMessage();
			var xs = o.UnboxArray();
			Unbox_TelopCategory(out x.category, xs[0]);
			Unbox_string(out x.messageList, xs[1]);
		}
		/// <summary>
		/// Matches the ActivateEnchant layout without hasRange, so category moves to index 4 and
		/// elapsed to index 5.
		/// </summary>
		public static void Unbox_EnchantData(out EnchantData x, IDecoded o) {
			x = new EnchantData();
			var xs = o.UnboxArray();
			Unbox_string(out x.id, xs[0]);
			Unbox_CharacterInstanceId(out x.characterId, xs[1]);
			Unbox_EnchantInstanceID(out x.enchantInstanceID, xs[2]);
			Unbox_EnchantID(out x.enchantID, xs[3]);
			Unbox_EnchantCategory(out x.category, xs[4]);
			Unbox_Milliseconds(out x.elapsed, xs[5]);
		}

		/// <summary>
		/// Every array overload in this class works the same way. It allocates an array of the
		/// decoded length, then unboxes each element with out x[ii], which writes the new value
		/// straight into that slot. An empty encoded array gives a zero-length array, not null.
		/// </summary>
		public static void Unbox_EnchantData(out EnchantData[] x, IDecoded o) {
			var xs = o.UnboxArray();
			x = new EnchantData[xs.Length];
			for (int ii = 0; ii < xs.Length; ++ii) {
				Unbox_EnchantData(out x[ii], xs[ii]);
			}
		}
		/// <summary>
		/// Reads seven entries: a parameter flag, five floats, and a vector offset at index 6.
		/// </summary>
		public static void Unbox_StageCamera(out StageCamera x, IDecoded o) {
			x = new StageCamera();
			var xs = o.UnboxArray();
			Unbox_bool(out x.hasParameter, xs[0]);
			Unbox_float(out x.smoothing, xs[1]);
			Unbox_float(out x.fieldOfView, xs[2]);
			Unbox_float(out x.horizontalAngle, xs[3]);
			Unbox_float(out x.verticalAngle, xs[4]);
			Unbox_float(out x.distance, xs[5]);
			Unbox_SerializedVector3(out x.offsetPosition, xs[6]);
		}
		/// <summary>
		/// Reads four entries: a transform, stay time and duration as floats, and a tween type cast
		/// from an int.
		/// </summary>
		public static void Unbox_PresentationCameraMoving(out PresentationCameraMoving x, IDecoded o) {
			x = new PresentationCameraMoving();
			var xs = o.UnboxArray();
			Unbox_SerializedTransform(out x.transform, xs[0]);
			Unbox_float(out x.stayTime, xs[1]);
			Unbox_float(out x.duration, xs[2]);
			Unbox_PresentationCameraTweenType(out x.tweenType, xs[3]);
		}

		public static void Unbox_PresentationCameraMoving(out PresentationCameraMoving[] x, IDecoded o) {
			var xs = o.UnboxArray();
			x = new PresentationCameraMoving[xs.Length];
			for (int ii = 0; ii < xs.Length; ++ii) {
				Unbox_PresentationCameraMoving(out x[ii], xs[ii]);
			}
		}
		/// <summary>
		/// Reads the same eight positions, in the same order, that Box_Movement writes. A value
		/// boxed and then unboxed gets every field back, provided the decoder returns the same
		/// primitives.
		/// </summary>
		public static void Unbox_Movement(out Movement x, IDecoded o) {
			x = new Movement();
			var xs = o.UnboxArray();
			Unbox_MovementType(out x.type, xs[0]);
			Unbox_float(out x.speed, xs[1]);
			Unbox_float(out x.speedFactor, xs[2]);
			Unbox_float(out x.fromX, xs[3]);
			Unbox_float(out x.fromZ, xs[4]);
			Unbox_float(out x.toX, xs[5]);
			Unbox_float(out x.toZ, xs[6]);
			Unbox_Degree(out x.angle, xs[7]);
		}
		/// <summary>
		/// Only X and Z coordinates travel. For example, a move from (1, 2) to (3, 4) boxes to
		/// [type as int, speed, speedFactor, 1, 2, 3, 4, angle], with the angle boxed by the
		/// enclosing namespace's Boxers.
		/// </summary>
		public static object Box_Movement(Movement x) {
			return new object[]{ Box_MovementType(x.type), Box_float(x.speed), Box_float(x.speedFactor), Box_float(x.fromX), Box_float(x.fromZ), Box_float(x.toX), Box_float(x.toZ), Box_Degree(x.angle) } ;
		}

		public static void Unbox_Reposition(out Reposition x, IDecoded o) {
			x = new Reposition();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.id, xs[0]);
			Unbox_SerializedVector3(out x.position, xs[1]);
		}

		public static void Unbox_Reposition(out Reposition[] x, IDecoded o) {
			var xs = o.UnboxArray();
			x = new Reposition[xs.Length];
			for (int ii = 0; ii < xs.Length; ++ii) {
				Unbox_Reposition(out x[ii], xs[ii]);
			}
		}
		/// <summary>
		/// Model and collision share the shape of a name or type string followed by a transform.
		/// </summary>
		public static void Unbox_ObstacleModel(out ObstacleModel x, IDecoded o) {
			x = new ObstacleModel();
			var xs = o.UnboxArray();
			Unbox_string(out x.name, xs[0]);
			Unbox_SerializedTransform(out x.transform, xs[1]);
		}
		public static void Unbox_ObstacleCollision(out ObstacleCollision x, IDecoded o) {
			x = new ObstacleCollision();
			var xs = o.UnboxArray();
			Unbox_string(out x.type, xs[0]);
			Unbox_SerializedTransform(out x.transform, xs[1]);
		}
		public static void Unbox_CharacterModelParts(out CharacterModelParts x, IDecoded o) {
			x = new CharacterModelParts();
			var xs = o.UnboxArray();
			Unbox_PlayerModelType(out x.type, xs[0]);
			Unbox_string(out x.modelName, xs[1]);
		}

		public static void Unbox_CharacterModelParts(out CharacterModelParts[] x, IDecoded o) {
			var xs = o.UnboxArray();
			x = new CharacterModelParts[xs.Length];
			for (int ii = 0; ii < xs.Length; ++ii) {
				Unbox_CharacterModelParts(out x[ii], xs[ii]);
			}
		}
		/// <summary>
		/// Writes the two fields in the same order Unbox_CharacterModelParts reads them, with the
		/// model type boxed as its int value.
		/// </summary>
		public static object Box_CharacterModelParts(CharacterModelParts x) {
			return new object[]{ Box_PlayerModelType(x.type), Box_string(x.modelName) } ;
		}

		/// <summary>
		/// Maps each element through the single boxer, giving an object array of the same length. A
		/// null array makes Select throw ArgumentNullException.
		/// </summary>
		public static object Box_CharacterModelParts(CharacterModelParts[] x) {
			return x.Select((CharacterModelParts y) => {return Box_CharacterModelParts(y);} ).ToArray();
		}
		/// <summary>
		/// Reads fourteen entries. The declared type of modelParts picks the single or array
		/// overload at index 4, and maximum HP is read before current HP.
		/// </summary>
		public static void Unbox_OtherCharacter(out OtherCharacter x, IDecoded o) {
			x = new OtherCharacter();
			var xs = o.UnboxArray();
			Unbox_PlayerID(out x.playerID, xs[0]);
			Unbox_uint(out x.networkID, xs[1]);
			Unbox_string(out x.playerName, xs[2]);
			Unbox_PlayerClass(out x.playerClass, xs[3]);
			Unbox_CharacterModelParts(out x.modelParts, xs[4]);
			Unbox_Movement(out x.movement, xs[5]);
			Unbox_HitPoint(out x.maxHP, xs[6]);
			Unbox_HitPoint(out x.currentHP, xs[7]);
			Unbox_bool(out x.down, xs[8]);
			Unbox_bool(out x.immune, xs[9]);
			Unbox_SyncCharacterStatus(out x.status, xs[10]);
			Unbox_int(out x.teamNumber, xs[11]);
			Unbox_IdentificationFriendOrFoe(out x.identification, xs[12]);
			Unbox_int(out x.characterNumber, xs[13]);
		}

		public static void Unbox_OtherCharacter(out OtherCharacter[] x, IDecoded o) {
			var xs = o.UnboxArray();
			x = new OtherCharacter[xs.Length];
			for (int ii = 0; ii < xs.Length; ++ii) {
				Unbox_OtherCharacter(out x[ii], xs[ii]);
			}
		}
		public static void Unbox_PlayerSkill(out PlayerSkill x, IDecoded o) {
			x = new PlayerSkill();
			var xs = o.UnboxArray();
			Unbox_SkillID(out x.id, xs[0]);
			Unbox_Ap(out x.aura, xs[1]);
			Unbox_SkillCoolDownId(out x.cooldownId, xs[2]);
			Unbox_Milliseconds(out x.cooldown, xs[3]);
		}
		/// <summary>
		/// Three nested PlayerSkill arrays sit at indices 2 to 4. The skill cards at index 5 go
		/// through Unbox_SyncSkillCard, whose overload depends on the declared type of skillCards.
		/// </summary>
		public static void Unbox_PlayerUsableSkill(out PlayerUsableSkill x, IDecoded o) {
			x = new PlayerUsableSkill();
			var xs = o.UnboxArray();
			Unbox_NormalAttackID(out x.normalAttackId, xs[0]);
			Unbox_SkillID(out x.normalAttack, xs[1]);
			Unbox_PlayerSkill(out x.special, xs[2]);
			Unbox_PlayerSkill(out x.change, xs[3]);
			Unbox_PlayerSkill(out x.flick, xs[4]);
			Unbox_SyncSkillCard(out x.skillCards, xs[5]);
		}
		/// <summary>
		/// Pairs an int order with a nested CharacterStatus. The array overload below turns each
		/// encoded element into one of these pairs.
		/// </summary>
		public static void Unbox_SyncCharacterStatus(out SyncCharacterStatus x, IDecoded o) {
			x = new SyncCharacterStatus();
			var xs = o.UnboxArray();
			Unbox_int(out x.order, xs[0]);
			Unbox_CharacterStatus(out x.characterStatus, xs[1]);
		}

		public static void Unbox_SyncCharacterStatus(out SyncCharacterStatus[] x, IDecoded o) {
			var xs = o.UnboxArray();
			x = new SyncCharacterStatus[xs.Length];
			for (int ii = 0; ii < xs.Length; ++ii) {
				Unbox_SyncCharacterStatus(out x[ii], xs[ii]);
			}
		}
		/// <summary>
		/// Reads twelve entries with current HP before maximum HP. The usable skill at index 11
		/// nests further: its skills and skill cards each carry their own PlayerSkill arrays.
		/// </summary>
		public static void Unbox_CharacterStatus(out CharacterStatus x, IDecoded o) {
			x = new CharacterStatus();
			var xs = o.UnboxArray();
			Unbox_string(out x.masterId, xs[0]);
			Unbox_CharacterInstanceId(out x.id, xs[1]);
			Unbox_uint(out x.level, xs[2]);
			Unbox_uint(out x.limitBreakLevel, xs[3]);
			Unbox_string(out x.name, xs[4]);
			Unbox_HitPoint(out x.currentHP, xs[5]);
			Unbox_HitPoint(out x.maxHP, xs[6]);
			Unbox_uint(out x.maxAura, xs[7]);
			Unbox_float(out x.waitingHpRecovery, xs[8]);
			Unbox_float(out x.changingCooldownTime, xs[9]);
			Unbox_float(out x.defaultSpeed, xs[10]);
			Unbox_PlayerUsableSkill(out x.usableSkill, xs[11]);
		}
		public static void Unbox_SyncSkillCard(out SyncSkillCard x, IDecoded o) {
			x = new SyncSkillCard();
			var xs = o.UnboxArray();
			Unbox_PlayerSkillType(out x.skillType, xs[0]);
			Unbox_PlayerSkill(out x.skill, xs[1]);
			Unbox_IconID(out x.icon, xs[2]);
			Unbox_SkillCardRarity(out x.rarity, xs[3]);
		}

		public static void Unbox_SyncSkillCard(out SyncSkillCard[] x, IDecoded o) {
			var xs = o.UnboxArray();
			x = new SyncSkillCard[xs.Length];
			for (int ii = 0; ii < xs.Length; ++ii) {
				Unbox_SyncSkillCard(out x[ii], xs[ii]);
			}
		}
		public static void Unbox_KilledEnemy(out KilledEnemy x, IDecoded o) {
			x = new KilledEnemy();
			var xs = o.UnboxArray();
			Unbox_string(out x.killedEnemyId, xs[0]);
			Unbox_string(out x.killedEnemyMasterId, xs[1]);
			Unbox_PlayerID(out x.attackedPlayerId, xs[2]);
		}
		/// <summary>
		/// Enum unboxers cast the decoded int without a range check. An integer that matches no
		/// named member still yields a value of the enum type.
		/// </summary>
		public static void Unbox_MovementType(out MovementType x, IDecoded o) {
			x = (MovementType)o.UnboxInt();
		}
		/// <summary>
		/// This is the inverse of Unbox_MovementType: the enum goes out as its underlying int.
		/// </summary>
		public static object Box_MovementType(MovementType x) {
			return (int)x;
		}
		public static void Unbox_HpChangingSign(out HpChangingSign x, IDecoded o) {
			x = (HpChangingSign)o.UnboxInt();
		}
		public static void Unbox_SyncMyCharacterResult(out SyncMyCharacterResult x, IDecoded o) {
			x = (SyncMyCharacterResult)o.UnboxInt();
		}
		public static void Unbox_TargetType(out TargetType x, IDecoded o) {
			x = (TargetType)o.UnboxInt();
		}
		public static void Unbox_EnchantReactionEffectType(out EnchantReactionEffectType x, IDecoded o) {
			x = (EnchantReactionEffectType)o.UnboxInt();
		}
		public static void Unbox_ContainerType(out ContainerType x, IDecoded o) {
			x = (ContainerType)o.UnboxInt();
		}
		public static void Unbox_PresentationCameraTweenType(out PresentationCameraTweenType x, IDecoded o) {
			x = (PresentationCameraTweenType)o.UnboxInt();
		}
		public static void Unbox_UiPointingType(out UiPointingType x, IDecoded o) {
			x = (UiPointingType)o.UnboxInt();
		}
		public static void Unbox_UiPointingIconType(out UiPointingIconType x, IDecoded o) {
			x = (UiPointingIconType)o.UnboxInt();
		}
		public static void Unbox_DirectionPlayType(out DirectionPlayType x, IDecoded o) {
			x = (DirectionPlayType)o.UnboxInt();
		}
		public static void Unbox_GuideAutoMovePriority(out GuideAutoMovePriority x, IDecoded o) {
			x = (GuideAutoMovePriority)o.UnboxInt();
		}
		public static void Unbox_AutoTargetType(out AutoTargetType x, IDecoded o) {
			x = (AutoTargetType)o.UnboxInt();
		}
		public static void Unbox_LoginResultReason(out LoginResultReason x, IDecoded o) {
			x = (LoginResultReason)o.UnboxInt();
		}
		public static void Unbox_PlayerModelType(out PlayerModelType x, IDecoded o) {
			x = (PlayerModelType)o.UnboxInt();
		}
		public static object Box_PlayerModelType(PlayerModelType x) {
			return (int)x;
		}
		public static void Unbox_PlayerClass(out PlayerClass x, IDecoded o) {
			x = (PlayerClass)o.UnboxInt();
		}
		public static void Unbox_TelopCategory(out TelopCategory x, IDecoded o) {
			x = (TelopCategory)o.UnboxInt();
		}
		/// <summary>
		/// Forwarders must spell out SolteRex.Boxers. Inside this class the bare name Boxers
		/// resolves to this class itself, so an unqualified call to the same method signature would
		/// call itself forever.
		/// </summary>
		public static void Unbox_PlayerPosition(out PlayerPosition x, IDecoded o) {
			SolteRex.Boxers.Unbox_PlayerPosition(out x, o);
		}
		public static void Unbox_SerializedVector3(out SerializedVector3 x, IDecoded o) {
			SolteRex.Boxers.Unbox_SerializedVector3(out x, o);
		}
		public static object Box_SerializedVector3(SerializedVector3 x) {
			return SolteRex.Boxers.Box_SerializedVector3(x);
		}
		public static void Unbox_SerializedTransform(out SerializedTransform x, IDecoded o) {
			SolteRex.Boxers.Unbox_SerializedTransform(out x, o);
		}
		public static void Unbox_IdentificationFriendOrFoe(out IdentificationFriendOrFoe x, IDecoded o) {
			SolteRex.Boxers.Unbox_IdentificationFriendOrFoe(out x, o);
		}
		public static void Unbox_BlowType(out BlowType x, IDecoded o) {
			SolteRex.Boxers.Unbox_BlowType(out x, o);
		}
		public static void Unbox_EnchantCategory(out EnchantCategory x, IDecoded o) {
			SolteRex.Boxers.Unbox_EnchantCategory(out x, o);
		}
		public static void Unbox_JankenSuperiority(out JankenSuperiority x, IDecoded o) {
			SolteRex.Boxers.Unbox_JankenSuperiority(out x, o);
		}
		public static void Unbox_PlayerSkillType(out PlayerSkillType x, IDecoded o) {
			SolteRex.Boxers.Unbox_PlayerSkillType(out x, o);
		}
		public static object Box_PlayerSkillType(PlayerSkillType x) {
			return SolteRex.Boxers.Box_PlayerSkillType(x);
		}
		public static void Unbox_QuestBgmType(out QuestBgmType x, IDecoded o) {
			SolteRex.Boxers.Unbox_QuestBgmType(out x, o);
		}
		public static void Unbox_SkillCancelReason(out SkillCancelReason x, IDecoded o) {
			SolteRex.Boxers.Unbox_SkillCancelReason(out x, o);
		}
		public static object Box_SkillCancelReason(SkillCancelReason x) {
			return SolteRex.Boxers.Box_SkillCancelReason(x);
		}
		public static void Unbox_SkillHitShapeType(out SkillHitShapeType x, IDecoded o) {
			SolteRex.Boxers.Unbox_SkillHitShapeType(out x, o);
		}
		public static void Unbox_SkillTrigger(out SkillTrigger x, IDecoded o) {
			SolteRex.Boxers.Unbox_SkillTrigger(out x, o);
		}
		public static void Unbox_SkillCardRarity(out SkillCardRarity x, IDecoded o) {
			SolteRex.Boxers.Unbox_SkillCardRarity(out x, o);
		}
		public static void Unbox_HitPoint(out HitPoint x, IDecoded o) {
			SolteRex.Boxers.Unbox_HitPoint(out x, o);
		}
		public static void Unbox_Ap(out Ap x, IDecoded o) {
			SolteRex.Boxers.Unbox_Ap(out x, o);
		}
		public static void Unbox_EnchantInstanceID(out EnchantInstanceID x, IDecoded o) {
			SolteRex.Boxers.Unbox_EnchantInstanceID(out x, o);
		}
		public static void Unbox_EnchantID(out EnchantID x, IDecoded o) {
			SolteRex.Boxers.Unbox_EnchantID(out x, o);
		}
		public static void Unbox_IconID(out IconID x, IDecoded o) {
			SolteRex.Boxers.Unbox_IconID(out x, o);
		}
		public static object Box_IconID(IconID x) {
			return SolteRex.Boxers.Box_IconID(x);
		}
		public static void Unbox_CharacterInstanceId(out CharacterInstanceId x, IDecoded o) {
			SolteRex.Boxers.Unbox_CharacterInstanceId(out x, o);
		}
		public static void Unbox_NormalAttackID(out NormalAttackID x, IDecoded o) {
			SolteRex.Boxers.Unbox_NormalAttackID(out x, o);
		}

		public static object Box_NormalAttackID(NormalAttackID x) {
			return SolteRex.Boxers.Box_NormalAttackID(x);
		}
		public static void Unbox_PlayerID(out PlayerID x, IDecoded o) {
			SolteRex.Boxers.Unbox_PlayerID(out x, o);
		}
		/// <summary>
		/// The array overload is forwarded as well, so element-by-element decoding of PlayerID
		/// arrays is done by the enclosing namespace's Boxers.
		/// </summary>
		public static void Unbox_PlayerID(out PlayerID[] x, IDecoded o) {
			SolteRex.Boxers.Unbox_PlayerID(out x, o);
		}
		public static object Box_PlayerID(PlayerID x) {
			return SolteRex.Boxers.Box_PlayerID(x);
		}
		public static void Unbox_SkillCoolDownId(out SkillCoolDownId x, IDecoded o) {
			SolteRex.Boxers.Unbox_SkillCoolDownId(out x, o);
		}
		public static void Unbox_SkillLaunchInstanceID(out SkillLaunchInstanceID x, IDecoded o) {
			SolteRex.Boxers.Unbox_SkillLaunchInstanceID(out x, o);
		}
		public static void Unbox_SkillInstanceID(out SkillInstanceID x, IDecoded o) {
			SolteRex.Boxers.Unbox_SkillInstanceID(out x, o);
		}
		public static object Box_SkillInstanceID(SkillInstanceID x) {
			return SolteRex.Boxers.Box_SkillInstanceID(x);
		}
		public static void Unbox_SkillServiceInstanceID(out SkillServiceInstanceID x, IDecoded o) {
			SolteRex.Boxers.Unbox_SkillServiceInstanceID(out x, o);
		}
		public static void Unbox_SkillCooperativeId(out SkillCooperativeId x, IDecoded o) {
			SolteRex.Boxers.Unbox_SkillCooperativeId(out x, o);
		}
		public static void Unbox_SkillID(out SkillID x, IDecoded o) {
			SolteRex.Boxers.Unbox_SkillID(out x, o);
		}
		/// <summary>
		/// The array form of SkillID is also forwarded, so any per-element handling happens in the
		/// enclosing namespace's Boxers.
		/// </summary>
		public static void Unbox_SkillID(out SkillID[] x, IDecoded o) {
			SolteRex.Boxers.Unbox_SkillID(out x, o);
		}
		public static object Box_SkillID(SkillID x) {
			return SolteRex.Boxers.Box_SkillID(x);
		}
		public static void Unbox_SkillTimelineID(out SkillTimelineID x, IDecoded o) {
			SolteRex.Boxers.Unbox_SkillTimelineID(out x, o);
		}
		public static object Box_SkillTimelineID(SkillTimelineID x) {
			return SolteRex.Boxers.Box_SkillTimelineID(x);
		}
		public static void Unbox_SkitID(out SkitID x, IDecoded o) {
			SolteRex.Boxers.Unbox_SkitID(out x, o);
		}
		public static void Unbox_BattleSkitId(out BattleSkitId x, IDecoded o) {
			SolteRex.Boxers.Unbox_BattleSkitId(out x, o);
		}
		public static void Unbox_Milliseconds(out Milliseconds x, IDecoded o) {
			SolteRex.Boxers.Unbox_Milliseconds(out x, o);
		}
		public static void Unbox_Degree(out Degree x, IDecoded o) {
			SolteRex.Boxers.Unbox_Degree(out x, o);
		}
		public static object Box_Degree(Degree x) {
			return SolteRex.Boxers.Box_Degree(x);
		}
	}
}
}
