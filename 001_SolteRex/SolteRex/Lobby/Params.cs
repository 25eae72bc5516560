
/*
 * Defines the payload classes of the lobby protocol: requests that LobbyServerSessionSender boxes
 * and sends, notifications that LobbyServerSessionReceiver unboxes and delivers, and the smaller
 * records and ID wrappers nested inside them. Every payload constructor calls clear(), which gives
 * each field a non-null default such as an empty string, a zero-length array or a newly built
 * nested object, so a new or cleared object can be read without null checks. The two ID wrapper
 * classes provide value-based equality, hashing and ordering.
 */
namespace SolteRex.Lobby {
	/// <summary>
	/// MyCharacterリクエスト
	/// </summary>
	public class MyCharacter {
		public PlayerID playerID;
		public string playerName;
		public CharacterModelParts[] modelParts;
		public Movement movement;

		public MyCharacter()
		{
			clear();
		}

		/// <summary>
		/// Replaces nested objects instead of clearing them in place, so a reference a caller kept
		/// to the old playerID or movement keeps its old contents.
		/// </summary>
		public void clear()
		{
			playerID = new PlayerID();
			playerName = string.Empty;
			// A zero-length array, not null, so code can loop over modelParts on a fresh object.
			modelParts = new CharacterModelParts[ 0 ];
			movement = new Movement();
		}
	}

	/// <summary>
	/// 移動リクエスト
	/// </summary>
	public class Moving {
		public Movement movement;

		public Moving()
		{
			clear();
		}

		public void clear()
		{
			movement = new Movement();
		}
	}

	public class MoveToNpc {
		public NpcId npcId;

		public MoveToNpc()
		{
			clear();
		}

		public void clear()
		{
			npcId = new NpcId();
		}
	}

	/// <summary>
	/// ログインリクエスト
	/// </summary>
	public class LoginRequest {
		/// <summary>
		/// The player ID is a plain string here, unlike the PlayerID wrapper that the notification
		/// payloads use.
		/// </summary>
		public string playerID;
		public string authToken;

		public LoginRequest()
		{
			clear();
		}

		public void clear()
		{
			playerID = string.Empty;
			authToken = string.Empty;
		}
	}

	/// <summary>
	/// ログアウトリクエスト
	/// </summary>
	public class LogoutRequest {
		public LogoutReason reason;

		public LogoutRequest()
		{
			clear();
		}

		public void clear()
		{
			reason = LogoutReason.None;
		}
	}

	/// <summary>
	/// 看板からクエストに参加
	/// </summary>
	public class EnterQuestFromSignboard {
		public InvitationSignboardID signboardId;

		public EnterQuestFromSignboard()
		{
			clear();
		}

		public void clear()
		{
			signboardId = new InvitationSignboardID();
		}
	}

	/// <summary>
	/// 自身のキャラクター同期通知
	/// </summary>
	public class SyncMyCharacter {
		public PlayerID playerID;
		/// <summary>
		/// Cleared to 0.
		/// </summary>
		public uint networkID;
		public string masterID;
		public string playerName;
		public SerializedVector3 position;

		public SyncMyCharacter()
		{
			clear();
		}

		public void clear()
		{
			playerID = new PlayerID();
			networkID = 0;
			masterID = string.Empty;
			playerName = string.Empty;
			position = new SerializedVector3();
		}
	}

	/// <summary>
	/// 自身よりも先に参加していたプレイヤー一覧
	/// </summary>
	public class EarlierOtherCharacters {
		public OtherCharacter[] characters;

		public EarlierOtherCharacters()
		{
			clear();
		}

		public void clear()
		{
			// A zero-length array, so a cleared list reads as no characters rather than null.
			characters = new OtherCharacter[ 0 ];
		}
	}

	/// <summary>
	/// 新規プレイヤー参加を通知
	/// </summary>
	public class NewCharacter {
		public OtherCharacter character;

		public NewCharacter()
		{
			clear();
		}

		public void clear()
		{
			character = new OtherCharacter();
		}
	}

	/// <summary>
	/// 他プレイヤー移動通知
	/// </summary>
	public class OtherMoving {
		public PlayerID playerID;
		public Movement movement;

		public OtherMoving()
		{
			clear();
		}

		public void clear()
		{
			playerID = new PlayerID();
			movement = new Movement();
		}
	}

	/// <summary>
	/// 自身のキャラクター位置補正通知
	/// </summary>
	public class ForceReposition {
		public Reposition[] positions;

		public ForceReposition()
		{
			clear();
		}

		public void clear()
		{
			// Zero-length when cleared.
			positions = new Reposition[ 0 ];
		}
	}

	public class ChangeAuthorizedChat {
		public bool authorized;

		public ChangeAuthorizedChat()
		{
			clear();
		}

		public void clear()
		{
			// A cleared instance reports chat as not authorized.
			authorized = false;
		}
	}

	/// <summary>
	/// ステージカメラ設定
	/// </summary>
	public class StageCameraSetting {
		public StageCamera cameraSetting;

		public StageCameraSetting()
		{
			clear();
		}

		public void clear()
		{
			// The new StageCamera clears itself, so a cleared setting has hasParameter false.
			cameraSetting = new StageCamera();
		}
	}

	/// <summary>
	/// クエスト入場
	/// </summary>
	public class EnterQuest {
		public PlayerID id;

		public EnterQuest()
		{
			clear();
		}

		public void clear()
		{
			id = new PlayerID();
		}
	}

	/// <summary>
	/// クエスト退場
	/// </summary>
	public class LeaveQuest {
		public PlayerID id;

		public LeaveQuest()
		{
			clear();
		}

		public void clear()
		{
			id = new PlayerID();
		}
	}

	/// <summary>
	/// ログイン応答
	/// </summary>
	public class LoginResult {
		/// <summary>
		/// A cleared result reads as a failure with LoginResultReason.None, so an object that was
		/// never filled in can't pass for a successful login.
		/// </summary>
		public bool success;
		public LoginResultReason reason;
		public PlayerID playerID;
		public uint networkID;
		public string mapName;

		public LoginResult()
		{
			clear();
		}

		public void clear()
		{
			success = false;
			reason = LoginResultReason.None;
			playerID = new PlayerID();
			networkID = 0;
			mapName = string.Empty;
		}
	}

	/// <summary>
	/// 他プレイヤーログアウト通知
	/// </summary>
	public class LogoutCharacter {
		public PlayerID playerID;

		public LogoutCharacter()
		{
			clear();
		}

		public void clear()
		{
			playerID = new PlayerID();
		}
	}

	/// <summary>
	/// 多重ログイン検出通知
	/// </summary>
	public class MultipleLoginDetection {
		public uint networkId;

		public MultipleLoginDetection()
		{
			clear();
		}

		public void clear()
		{
			networkId = 0;
		}
	}

	/// <summary>
	/// その他プレイヤー位置同期
	/// </summary>
	public class SyncPlayerPosition {
		public PlayerID id;
		public PlayerPosition position;

		public SyncPlayerPosition()
		{
			clear();
		}

		public void clear()
		{
			id = new PlayerID();
			position = new PlayerPosition();
		}
	}

	/// <summary>
	/// アバターアップデーター
	/// </summary>
	public class UpdateAvatar {
		public PlayerID PlayerId;
		public CharacterInstanceId CharacterId;
		public string MasterId;
		public float MovingSpeed;

		public UpdateAvatar()
		{
			clear();
		}

		public void clear()
		{
			PlayerId = new PlayerID();
			CharacterId = new CharacterInstanceId();
			MasterId = string.Empty;
			MovingSpeed = 0;
		}
	}

	/// <summary>
	/// Has no fields, so the message carries only the fact that it arrived and clear has nothing to
	/// reset.
	/// </summary>
	public class UpdateSetting {
		public UpdateSetting()
		{
			clear();
		}

		public void clear()
		{
		}
	}

	/// <summary>
	/// クエスト招待看板一覧
	/// </summary>
	public class InvitationSignboards {
		public InvitationSignboard[] signboards;

		public InvitationSignboards()
		{
			clear();
		}

		public void clear()
		{
			signboards = new InvitationSignboard[ 0 ];
		}
	}

	/// <summary>
	/// 挑戦クエストの状態を完了にする
	/// </summary>
	public class FinishingQuest {
		public InvitationSignboardID signboardID;

		public FinishingQuest()
		{
			clear();
		}

		public void clear()
		{
			signboardID = new InvitationSignboardID();
		}
	}

	/// <summary>
	/// 招待看板の増減を反映する
	/// </summary>
	public class SyncInvitationSignboard {
		public InvitationSignboard signboard;

		public SyncInvitationSignboard()
		{
			clear();
		}

		public void clear()
		{
			signboard = new InvitationSignboard();
		}
	}

	/// <summary>
	/// 参加プレイヤー人数の増減を反映する
	/// </summary>
	public class ChangeNumberOfParticipants {
		public InvitationSignboardID signboardID;
		/// <summary>
		/// A byte, so the count ranges from 0 to 255.
		/// </summary>
		public byte numberOfParticipants;

		public ChangeNumberOfParticipants()
		{
			clear();
		}

		public void clear()
		{
			signboardID = new InvitationSignboardID();
			numberOfParticipants = 0;
		}
	}

	/// <summary>
	/// 招待看板クエストの参加可不可通知
	/// </summary>
	public class UnjoinableQuest {
		public InvitationSignboardID signboardID;

		public UnjoinableQuest()
		{
			clear();
		}

		public void clear()
		{
			signboardID = new InvitationSignboardID();
		}
	}

	/// <summary>
	/// 絵文字スタンプ
	/// </summary>
	public class SyncEmojiStamp {
		public PlayerID playerID;
		public uint networkID;
		public IconID emojiStamp;

		public SyncEmojiStamp()
		{
			clear();
		}

		public void clear()
		{
			playerID = new PlayerID();
			networkID = 0;
			emojiStamp = new IconID();
		}
	}

	/// <summary>
	/// オブジェクト絵文字スタンプ
	/// </summary>
	public class SyncObstacleEmojiStamp {
		public string id;
		public IconID emojiStamp;
		public float remainTime;

		public SyncObstacleEmojiStamp()
		{
			clear();
		}

		public void clear()
		{
			id = string.Empty;
			emojiStamp = new IconID();
			// Cleared to 0.
			remainTime = 0;
		}
	}

	public class StageCamera {
		/// <summary>
		/// A cleared camera has hasParameter false, every numeric setting at 0, and two new
		/// SerializedVector3 points.
		/// </summary>
		public bool hasParameter;
		public float smoothing;
		public float fieldOfView;
		public float yAxisAngle;
		public SerializedVector3 viewPoint;
		public SerializedVector3 relativePosition;

		public StageCamera()
		{
			clear();
		}

		public void clear()
		{
			hasParameter = false;
			smoothing = 0;
			fieldOfView = 0;
			yAxisAngle = 0;
			viewPoint = new SerializedVector3();
			relativePosition = new SerializedVector3();
		}
	}

	public class Movement {
		public MovementType type;
		public float speed;
		public float speedFactor;
		public float fromX;
		public float fromZ;
		public float toX;
		public float toZ;
		public Degree angle;

		public Movement()
		{
			clear();
		}

		public void clear()
		{
			// clear selects MovementType.Running and zeroes both speeds and all four coordinates,
			// so the from and to points coincide at 0,0 on the X-Z plane.
			type = MovementType.Running;
			speed = 0;
			speedFactor = 0;
			fromX = 0;
			fromZ = 0;
			toX = 0;
			toZ = 0;
			angle = new Degree();
		}
	}

	public class Reposition {
		public PlayerID id;
		public SerializedVector3 position;

		public Reposition()
		{
			clear();
		}

		public void clear()
		{
			id = new PlayerID();
			position = new SerializedVector3();
		}
	}

	public class CharacterModelParts {
		public PlayerModelType type;
		public string modelName;

		public CharacterModelParts()
		{
			clear();
		}

		public void clear()
		{
			// A cleared part defaults to PlayerModelType.Weapon with an empty model name.
			type = PlayerModelType.Weapon;
			modelName = string.Empty;
		}
	}

	public class OtherCharacter {
		public PlayerID playerID;
		public uint networkID;
		public string masterID;
		public string playerName;
		public PlayerClass playerClass;
		public CharacterModelParts[] modelParts;
		public Movement movement;
		public bool inStage;

		public OtherCharacter()
		{
			clear();
		}

		public void clear()
		{
			playerID = new PlayerID();
			networkID = 0;
			masterID = string.Empty;
			playerName = string.Empty;
			// A cleared character defaults to PlayerClass.Warrior, has no model parts, and has
			// inStage false.
			playerClass = PlayerClass.Warrior;
			modelParts = new CharacterModelParts[ 0 ];
			movement = new Movement();
			inStage = false;
		}
	}

	public class InvitationSignboard {
		public PlayerID playerID;
		public QuestID questID;
		public QuestDifficulty difficulty;
		public InvitationSignboardID signboardID;
		/// <summary>
		/// A byte, like the count in ChangeNumberOfParticipants.
		/// </summary>
		public byte numberOfParticipants;

		public InvitationSignboard()
		{
			clear();
		}

		public void clear()
		{
			playerID = new PlayerID();
			questID = new QuestID();
			// A cleared signboard defaults to QuestDifficulty.Normal.
			difficulty = QuestDifficulty.Normal;
			signboardID = new InvitationSignboardID();
			numberOfParticipants = 0;
		}
	}

	/// <summary>
	/// This sealed string wrapper overloads no == operator, so == between two NpcId instances
	/// compares references; use Equals to compare contents.
	/// </summary>
	public sealed class NpcId : System.ICloneable, System.IComparable<NpcId>, System.IEquatable<NpcId> {
		public NpcId()
		{
			// The parameterless constructor leaves Value null, and ToString, GetHashCode,
			// CompareTo and Equals each handle that case.
			Value = null;
		}

		public NpcId( string x )
		{
			Value = x;
		}

		public string Value { get; private set; }

		public object Clone()
		{
			// Returns a separate wrapper holding the same string; Value has a private setter, so
			// neither copy can be changed from outside.
			return new NpcId( Value );
		}

		public override string ToString()
		{
			// A null Value prints as an empty string.
			return Value ?? string.Empty;
		}

		public int CompareTo( NpcId o )
		{
			// A null argument sorts before this instance, giving 1. Otherwise string.Compare
			// applies the current culture's rules, and a null Value sorts before any string:
			// NpcId(null) compared with NpcId("a") is negative.
			if ( object.ReferenceEquals( o, null ) ) return 1;
			return string.Compare( Value, o.Value );
		}

		public override int GetHashCode()
		{
			// Null maps to 0, matching Equals, which treats two null Values as equal.
			return Value == null ? 0 : Value.GetHashCode();
		}

		public override bool Equals( object o )
		{
			// The is test rejects both null and other types, so those return false.
			return ( o is NpcId ) ? Equals( (NpcId)o ) : false;
		}

		public bool Equals( NpcId o )
		{
			if ( object.ReferenceEquals( o, null ) ) return false;
			// string.Equals compares ordinally and treats two nulls as equal.
			return string.Equals( Value, o.Value );
		}
	}

	public sealed class InvitationSignboardID : System.ICloneable, System.IComparable<InvitationSignboardID>, System.IEquatable<InvitationSignboardID> {
		public InvitationSignboardID()
		{
			// The default ID is 0.
			Value = 0;
		}

		public InvitationSignboardID( int x )
		{
			Value = x;
		}

		public int Value { get; private set; }

		public object Clone()
		{
			return new InvitationSignboardID( Value );
		}

		public override string ToString()
		{
			return Value.ToString();
		}

		public int CompareTo( InvitationSignboardID o )
		{
			if ( object.ReferenceEquals( o, null ) ) return 1;
			// Orders by the integer: ID 3 compared with ID 7 gives a negative result, and a null
			// argument gives 1.
			return Value.CompareTo( o.Value );
		}

		public override int GetHashCode()
		{
			// An int's hash is the int itself, so ID 42 hashes to 42.
			return (int)Value.GetHashCode();
		}

		public override bool Equals( object o )
		{
			return ( o is InvitationSignboardID ) ? Equals( (InvitationSignboardID)o ) : false;
		}

		public bool Equals( InvitationSignboardID o )
		{
			if ( object.ReferenceEquals( o, null ) ) return false;
			return Value.Equals( o.Value );
		}

		/// <summary>
		/// The same instance or two nulls compare equal, exactly one null compares unequal, and
		/// otherwise the Values decide: new InvitationSignboardID(5) == new
		/// InvitationSignboardID(5) is true even though they are distinct objects.
		/// </summary>
		public static bool operator ==( InvitationSignboardID x, InvitationSignboardID y ) { return ( object.ReferenceEquals( x, y ) || ( !object.ReferenceEquals( x, null ) && !object.ReferenceEquals( y, null ) && x.Value == y.Value ) ); }
		public static bool operator !=( InvitationSignboardID x, InvitationSignboardID y ) { return !( x == y ); }
	}
}
