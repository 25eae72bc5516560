/*
 * Converts lobby messages to and from a positional form. Each Box_ method turns a record into an
 * Object array whose element order follows its field order. Each Unbox_ method rebuilds a record
 * from an IDecoded by reading array slots by index. Composite records nest, so a message becomes a
 * tree of arrays, strings and numbers, and enums travel as Int32. Types also used outside the
 * lobby are forwarded to SolteRex.Boxers through the Net alias, so both classes share one encoding
 * for them.
 */
using System;
using System.Linq;
using Net = SolteRex;

namespace SolteRex.Lobby
{
	public static class Boxers
	{
		/// <summary>
		/// The scalar unboxers read one value from the decoded node, and any conversion or type
		/// check happens inside IDecoded's Unbox methods.
		/// </summary>
		public static void Unbox_string(out String x, IDecoded o)
		{
			x = o.UnboxString();
		}

		/// <summary>
		/// The Box overloads return the value unchanged; placing an Int32 or float in an Object
		/// slot is what lets it sit inside the arrays built below.
		/// </summary>
		public static Object Box(String x)
		{
			return x;
		}

		public static Object Box_string(String x)
		{
			return x;
		}

		public static void Unbox_int(out Int32 x, IDecoded o)
		{
			x = o.UnboxInt();
		}

		public static Object Box(Int32 x)
		{
			return x;
		}

		public static void Unbox_float(out float x, IDecoded o)
		{
			x = o.UnboxFloat();
		}

		public static Object Box_float(float x)
		{
			return x;
		}

		public static void Unbox_bool(out Boolean x, IDecoded o)
		{
			x = o.UnboxBool();
		}

		public static void Unbox_uint(out UInt32 x, IDecoded o)
		{
			x = o.UnboxUInt();
		}

		public static void Unbox_byte(out Byte x, IDecoded o)
		{
			x = o.UnboxByte();
		}

		/// <summary>
		/// The slot order is the layout: 0 player ID, 1 name, 2 model parts, 3 movement. Any
		/// decoder must read the same indices, so reordering these entries changes the format. The
		/// field's declared type picks which Box_CharacterModelParts overload runs.
		/// </summary>
		public static Object Box_MyCharacter(MyCharacter x)
		{
			return new Object[] {
				Box_PlayerID(x.playerID),
				Box_string(x.playerName),
				Box_CharacterModelParts(x.modelParts),
				Box_Movement(x.movement),
			};
		}

		/// <summary>
		/// A message with one field is still wrapped in a one-element array rather than sent as the
		/// bare field, matching the array-per-record form used throughout.
		/// </summary>
		public static Object Box_Moving(Moving x)
		{
			return new Object[] {
				Box_Movement(x.movement),
			};
		}

		public static Object Box_MoveToNpc(MoveToNpc x)
		{
			return new Object[] {
				Box_NpcId(x.npcId),
			};
		}

		/// <summary>
		/// The login request goes out as [playerID, authToken], both as plain strings; a null
		/// string is stored in its slot as null.
		/// </summary>
		public static Object Box_LoginRequest(LoginRequest x)
		{
			return new Object[] {
				Box_string(x.playerID),
				Box_string(x.authToken),
			};
		}

		public static Object Box_LogoutRequest(LogoutRequest x)
		{
			return new Object[] {
				Box_LogoutReason(x.reason),
			};
		}

		public static Object Box_EnterQuestFromSignboard(EnterQuestFromSignboard x)
		{
			return new Object[] {
				Box_InvitationSignboardID(x.signboardId),
			};
		}

		/// <summary>
		/// Each out argument writes straight into a field of x, so x must be created before any
		/// slot is read. Slots 0 to 4 map to player ID, network ID (UInt32), master ID, name and
		/// position.
		/// </summary>
		public static void Unbox_SyncMyCharacter(out SyncMyCharacter x, IDecoded o)
		{
			x = new SyncMyCharacter();
			var _k = o.UnboxArray();
			Unbox_PlayerID(out x.playerID, _k[0]);
			Unbox_uint(out x.networkID, _k[1]);
			Unbox_string(out x.masterID, _k[2]);
			Unbox_string(out x.playerName, _k[3]);
			Unbox_SerializedVector3(out x.position, _k[4]);
		}

		public static void Unbox_EarlierOtherCharacters(out EarlierOtherCharacters x, IDecoded o)
		{
			x = new EarlierOtherCharacters();
			var _k = o.UnboxArray();
			// The declared type of the field picks the Unbox_OtherCharacter overload: the array
			// form or the single form.
			Unbox_OtherCharacter(out x.characters, _k[0]);
		}

		public static void Unbox_NewCharacter(out NewCharacter x, IDecoded o)
		{
			x = new NewCharacter();
			var _k = o.UnboxArray();
			Unbox_OtherCharacter(out x.character, _k[0]);
		}

		public static void Unbox_OtherMoving(out OtherMoving x, IDecoded o)
		{
			x = new OtherMoving();
			var _k = o.UnboxArray();
			Unbox_PlayerID(out x.playerID, _k[0]);
			Unbox_Movement(out x.movement, _k[1]);
		}

		public static void Unbox_ForceReposition(out ForceReposition x, IDecoded o)
		{
			x = new ForceReposition();
			var _k = o.UnboxArray();
			Unbox_Reposition(out x.positions, _k[0]);
		}

		public static void Unbox_ChangeAuthorizedChat(out ChangeAuthorizedChat x, IDecoded o)
		{
			x = new ChangeAuthorizedChat();
			var _k = o.UnboxArray();
			Unbox_bool(out x.authorized, _k[0]);
		}

		public static void Unbox_StageCameraSetting(out StageCameraSetting x, IDecoded o)
		{
			x = new StageCameraSetting();
			var _k = o.UnboxArray();
			Unbox_StageCamera(out x.cameraSetting, _k[0]);
		}

		public static void Unbox_EnterQuest(out EnterQuest x, IDecoded o)
		{
			x = new EnterQuest();
			var _k = o.UnboxArray();
			Unbox_PlayerID(out x.id, _k[0]);
		}

		public static void Unbox_LeaveQuest(out LeaveQuest x, IDecoded o)
		{
			x = new LeaveQuest();
			var _k = o.UnboxArray();
			Unbox_PlayerID(out x.id, _k[0]);
		}

		/// <summary>
		/// The login result layout is: 0 success flag, 1 reason enum as Int32, 2 player ID, 3
		/// network ID as UInt32, 4 map name.
		/// </summary>
		public static void Unbox_LoginResult(out LoginResult x, IDecoded o)
		{
			x = new LoginResult();
			var _k = o.UnboxArray();
			Unbox_bool(out x.success, _k[0]);
			Unbox_LoginResultReason(out x.reason, _k[1]);
			Unbox_PlayerID(out x.playerID, _k[2]);
			Unbox_uint(out x.networkID, _k[3]);
			Unbox_string(out x.mapName, _k[4]);
		}

		public static void Unbox_LogoutCharacter(out LogoutCharacter x, IDecoded o)
		{
			x = new LogoutCharacter();
			var _k = o.UnboxArray();
			Unbox_PlayerID(out x.playerID, _k[0]);
		}

		public static void Unbox_MultipleLoginDetection(out MultipleLoginDetection x, IDecoded o)
		{
			x = new MultipleLoginDetection();
			var _k = o.UnboxArray();
			Unbox_uint(out x.networkId, _k[0]);
		}

		/// <summary>
		/// The position payload is decoded by SolteRex.Boxers through the local forwarder below.
		/// </summary>
		public static void Unbox_SyncPlayerPosition(out SyncPlayerPosition x, IDecoded o)
		{
			x = new SyncPlayerPosition();
			var _k = o.UnboxArray();
			Unbox_PlayerID(out x.id, _k[0]);
			Unbox_PlayerPosition(out x.position, _k[1]);
		}

		/// <summary>
		/// Slots in order are player ID, character instance ID, master ID and moving speed as a
		/// float.
		/// </summary>
		public static void Unbox_UpdateAvatar(out UpdateAvatar x, IDecoded o)
		{
			x = new UpdateAvatar();
			var _k = o.UnboxArray();
			Unbox_PlayerID(out x.PlayerId, _k[0]);
			Unbox_CharacterInstanceId(out x.CharacterId, _k[1]);
			Unbox_string(out x.MasterId, _k[2]);
			Unbox_float(out x.MovingSpeed, _k[3]);
		}

		public static void Unbox_UpdateSetting(out UpdateSetting x, IDecoded o)
		{
			x = new UpdateSetting();
			var _k = o.UnboxArray();
		}

		public static void Unbox_InvitationSignboards(out InvitationSignboards x, IDecoded o)
		{
			x = new InvitationSignboards();
			var _k = o.UnboxArray();
			Unbox_InvitationSignboard(out x.signboards, _k[0]);
		}

		public static void Unbox_FinishingQuest(out FinishingQuest x, IDecoded o)
		{
			x = new FinishingQuest();
			var _k = o.UnboxArray();
			Unbox_InvitationSignboardID(out x.signboardID, _k[0]);
		}

		public static void Unbox_SyncInvitationSignboard(out SyncInvitationSignboard x, IDecoded o)
		{
			x = new SyncInvitationSignboard();
			var _k = o.UnboxArray();
			Unbox_InvitationSignboard(out x.signboard, _k[0]);
		}

		/// <summary>
		/// Slot 1 is the participant count as a Byte, so the type limits it to 0..255.
		/// </summary>
		public static void Unbox_ChangeNumberOfParticipants(out ChangeNumberOfParticipants x, IDecoded o)
		{
			x = new ChangeNumberOfParticipants();
			var _k = o.UnboxArray();
			Unbox_InvitationSignboardID(out x.signboardID, _k[0]);
			Unbox_byte(out x.numberOfParticipants, _k[1]);
		}

		public static void Unbox_UnjoinableQuest(out UnjoinableQuest x, IDecoded o)
		{
			x = new UnjoinableQuest();
			var _k = o.UnboxArray();
			Unbox_InvitationSignboardID(out x.signboardID, _k[0]);
		}

		/// <summary>
		/// The emoji stamp carries who sent it (player and network IDs) and which icon. The
		/// obstacle variant below uses a string id instead and adds a remaining time as a float.
		/// </summary>
		public static void Unbox_SyncEmojiStamp(out SyncEmojiStamp x, IDecoded o)
		{
			x = new SyncEmojiStamp();
			var _k = o.UnboxArray();
			Unbox_PlayerID(out x.playerID, _k[0]);
			Unbox_uint(out x.networkID, _k[1]);
			Unbox_IconID(out x.emojiStamp, _k[2]);
		}

		public static void Unbox_SyncObstacleEmojiStamp(out SyncObstacleEmojiStamp x, IDecoded o)
		{
			x = new SyncObstacleEmojiStamp();
			var _k = o.UnboxArray();
			Unbox_string(out x.id, _k[0]);
			Unbox_IconID(out x.emojiStamp, _k[1]);
			Unbox_float(out x.remainTime, _k[2]);
		}

		/// <summary>
		/// The camera record holds the hasParameter flag, then smoothing, field of view and Y-axis
		/// angle, then two vectors, viewPoint and relativePosition, decoded by SolteRex.Boxers.
		/// </summary>
		public static void Unbox_StageCamera(out StageCamera x, IDecoded o)
		{
			x = new StageCamera();
			var _k = o.UnboxArray();
			Unbox_bool(out x.hasParameter, _k[0]);
			Unbox_float(out x.smoothing, _k[1]);
			Unbox_float(out x.fieldOfView, _k[2]);
			Unbox_float(out x.yAxisAngle, _k[3]);
			Unbox_SerializedVector3(out x.viewPoint, _k[4]);
			Unbox_SerializedVector3(out x.relativePosition, _k[5]);
		}

		/// <summary>
		/// A movement takes eight slots: type, speed, speedFactor, from X and Z, to X and Z, and
		/// angle. Box_Movement writes the same order. For example, speed 2.5 and toX 10 box into
		/// slot 1 = 2.5 and slot 5 = 10, and this method reads them back into speed and toX.
		/// </summary>
		public static void Unbox_Movement(out Movement x, IDecoded o)
		{
			x = new Movement();
			var _k = o.UnboxArray();
			Unbox_MovementType(out x.type, _k[0]);
			Unbox_float(out x.speed, _k[1]);
			Unbox_float(out x.speedFactor, _k[2]);
			Unbox_float(out x.fromX, _k[3]);
			Unbox_float(out x.fromZ, _k[4]);
			Unbox_float(out x.toX, _k[5]);
			Unbox_float(out x.toZ, _k[6]);
			Unbox_Degree(out x.angle, _k[7]);
		}

		public static Object Box_Movement(Movement x)
		{
			return new Object[] {
				Box_MovementType(x.type),
				Box_float(x.speed),
				Box_float(x.speedFactor),
				Box_float(x.fromX),
				Box_float(x.fromZ),
				Box_float(x.toX),
				Box_float(x.toZ),
				Box_Degree(x.angle),
			};
		}

		public static void Unbox_Reposition(out Reposition x, IDecoded o)
		{
			x = new Reposition();
			var _k = o.UnboxArray();
			Unbox_PlayerID(out x.id, _k[0]);
			Unbox_SerializedVector3(out x.position, _k[1]);
		}

		/// <summary>
		/// In the array form the decoded node is itself an array with one element per Reposition.
		/// The result takes the decoded length, so an empty decoded array gives an empty
		/// Reposition[], not null.
		/// </summary>
		public static void Unbox_Reposition(out Reposition[] x, IDecoded o)
		{
			var _k = o.UnboxArray();
			x = new Reposition[_k.Length];
			for (int _i = 0; _i < _k.Length; _i++) {
				Unbox_Reposition(out x[_i], _k[_i]);
			}
		}

		public static void Unbox_CharacterModelParts(out CharacterModelParts x, IDecoded o)
		{
			x = new CharacterModelParts();
			var _k = o.UnboxArray();
			Unbox_PlayerModelType(out x.type, _k[0]);
			Unbox_string(out x.modelName, _k[1]);
		}

		public static void Unbox_CharacterModelParts(out CharacterModelParts[] x, IDecoded o)
		{
			var _k = o.UnboxArray();
			x = new CharacterModelParts[_k.Length];
			for (int _i = 0; _i < _k.Length; _i++) {
				Unbox_CharacterModelParts(out x[_i], _k[_i]);
			}
		}

		public static Object Box_CharacterModelParts(CharacterModelParts x)
		{
			return new Object[] {
				Box_PlayerModelType(x.type),
				Box_string(x.modelName),
			};
		}

		/// <summary>
		/// Boxes each element in order into an Object[] of nested arrays. LINQ Select throws
		/// ArgumentNullException on a null array, so the argument must not be null.
		/// </summary>
		public static Object Box_CharacterModelParts(CharacterModelParts[] x)
		{
			return x.Select(y => Box_CharacterModelParts(y)).ToArray();
		}

		public static void Unbox_OtherCharacter(out OtherCharacter x, IDecoded o)
		{
			x = new OtherCharacter();
			var _k = o.UnboxArray();
			Unbox_PlayerID(out x.playerID, _k[0]);
			Unbox_uint(out x.networkID, _k[1]);
			Unbox_string(out x.masterID, _k[2]);
			Unbox_string(out x.playerName, _k[3]);
			Unbox_PlayerClass(out x.playerClass, _k[4]);
			Unbox_CharacterModelParts(out x.modelParts, _k[5]);
			Unbox_Movement(out x.movement, _k[6]);
			Unbox_bool(out x.inStage, _k[7]);
		}

		/// <summary>
		/// Each element goes through the single-record overload above, so every element has the
		/// full eight-slot layout.
		/// </summary>
		public static void Unbox_OtherCharacter(out OtherCharacter[] x, IDecoded o)
		{
			var _k = o.UnboxArray();
			x = new OtherCharacter[_k.Length];
			for (int _i = 0; _i < _k.Length; _i++) {
				Unbox_OtherCharacter(out x[_i], _k[_i]);
			}
		}

		public static void Unbox_InvitationSignboard(out InvitationSignboard x, IDecoded o)
		{
			x = new InvitationSignboard();
			var _k = o.UnboxArray();
			Unbox_PlayerID(out x.playerID, _k[0]);
			Unbox_QuestID(out x.questID, _k[1]);
			Unbox_QuestDifficulty(out x.difficulty, _k[2]);
			Unbox_InvitationSignboardID(out x.signboardID, _k[3]);
			Unbox_byte(out x.numberOfParticipants, _k[4]);
		}

		public static void Unbox_InvitationSignboard(out InvitationSignboard[] x, IDecoded o)
		{
			var _k = o.UnboxArray();
			x = new InvitationSignboard[_k.Length];
			for (int _i = 0; _i < _k.Length; _i++) {
				Unbox_InvitationSignboard(out x[_i], _k[_i]);
			}
		}

		/// <summary>
		/// Enums are read as Int32 and cast. C# allows casting an integer that matches no enum
		/// member, so an unknown number arrives as that raw value instead of raising an error.
		/// </summary>
		public static void Unbox_MovementType(out MovementType x, IDecoded o)
		{
			x = (MovementType) o.UnboxInt();
		}

		/// <summary>
		/// This is the boxing side of the Int32 encoding that Unbox_MovementType reads.
		/// </summary>
		public static Object Box_MovementType(MovementType x)
		{
			return (Int32) x;
		}

		public static void Unbox_LoginResultReason(out LoginResultReason x, IDecoded o)
		{
			x = (LoginResultReason) o.UnboxInt();
		}

		public static void Unbox_PlayerModelType(out PlayerModelType x, IDecoded o)
		{
			x = (PlayerModelType) o.UnboxInt();
		}

		public static Object Box_PlayerModelType(PlayerModelType x)
		{
			return (Int32) x;
		}

		public static void Unbox_PlayerClass(out PlayerClass x, IDecoded o)
		{
			x = (PlayerClass) o.UnboxInt();
		}

		/// <summary>
		/// Whichever Box overload matches the type of Value does the boxing.
		/// </summary>
		public static Object Box_NpcId(NpcId x)
		{
			return Box(x.Value);
		}

		public static void Unbox_InvitationSignboardID(out InvitationSignboardID x, IDecoded o)
		{
			// Only the bare Int32 is stored; it is read into t and then wrapped in a new
			// InvitationSignboardID.
			Int32 t;
			Boxers.Unbox_int(out t, o);
			x = new InvitationSignboardID(t);
		}

		public static Object Box_InvitationSignboardID(InvitationSignboardID x)
		{
			return Box(x.Value);
		}

		public static void Unbox_PlayerPosition(out PlayerPosition x, IDecoded o)
		{
			// Net names the SolteRex namespace, so this call goes to SolteRex.Boxers. The
			// qualifier matters, because an unqualified Unbox_PlayerPosition here would resolve to
			// this same method and call itself.
			Net.Boxers.Unbox_PlayerPosition(out x, o);
		}

		public static void Unbox_SerializedVector3(out SerializedVector3 x, IDecoded o)
		{
			Net.Boxers.Unbox_SerializedVector3(out x, o);
		}

		/// <summary>
		/// LogoutRequest's slot 0 holds whatever form SolteRex.Boxers gives a LogoutReason.
		/// </summary>
		public static Object Box_LogoutReason(LogoutReason x)
		{
			return Net.Boxers.Box_LogoutReason(x);
		}

		public static void Unbox_QuestDifficulty(out QuestDifficulty x, IDecoded o)
		{
			Net.Boxers.Unbox_QuestDifficulty(out x, o);
		}

		public static void Unbox_IconID(out IconID x, IDecoded o)
		{
			Net.Boxers.Unbox_IconID(out x, o);
		}

		public static void Unbox_CharacterInstanceId(out CharacterInstanceId x, IDecoded o)
		{
			Net.Boxers.Unbox_CharacterInstanceId(out x, o);
		}

		public static void Unbox_PlayerID(out PlayerID x, IDecoded o)
		{
			Net.Boxers.Unbox_PlayerID(out x, o);
		}

		public static Object Box_PlayerID(PlayerID x)
		{
			return Net.Boxers.Box_PlayerID(x);
		}

		public static void Unbox_QuestID(out QuestID x, IDecoded o)
		{
			Net.Boxers.Unbox_QuestID(out x, o);
		}

		public static void Unbox_Degree(out Degree x, IDecoded o)
		{
			Net.Boxers.Unbox_Degree(out x, o);
		}

		public static Object Box_Degree(Degree x)
		{
			return Net.Boxers.Box_Degree(x);
		}

	} // static class Boxers
} // namespace SolteRex.Lobby
