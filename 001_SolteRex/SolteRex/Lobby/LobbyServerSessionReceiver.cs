/*
 * Routes each incoming lobby message to a typed handler. Dispatch looks the numeric message type
 * up in a static table, decodes the MessagePack bytes into an IDecoded value, and hands it to that
 * entry's static function. Each static function unboxes the value into its payload class, raises
 * the matching event or delegate if anything is attached, and then calls a protected virtual hook
 * with the same payload. Subclasses override the hooks and other code subscribes to the events;
 * both run synchronously on the thread that called Dispatch, subscribers first. The table is
 * static, so every receiver instance accepts the same set of message types.
 */
using System.Collections.Generic;

namespace SolteRex.Lobby {
	/// <summary>
	/// The owning LobbyServerSessionBase creates one instance and forwards each of its Dispatch
	/// calls here.
	/// </summary>
	public class LobbyServerSessionReceiver : IReceiver {
		/// <summary>
		/// A table entry that pairs a message type with the static function that unboxes and
		/// delivers it; name holds a readable label for that type.
		/// </summary>
		protected class CProtocol {
			public CProtocol( int type, protocolRecv recv, string name ) { this.type = type; this.recv = recv; this.name = name; }
			/// <summary>
			/// Handlers are static and take the receiver as self, which lets one static table serve
			/// every instance; the int they return comes from the virtual hook.
			/// </summary>
			public delegate int protocolRecv( LobbyServerSessionReceiver self, IDecoded v );
			public int type;
			public protocolRecv recv;
			public string name;
		}

		/// <summary>
		/// Each key must equal the type stored in its entry. A collection initializer calls Add, so
		/// a repeated key throws while the class is first initialized, which shows up as a
		/// TypeInitializationException on first use. Each method group names two overloads, and C#
		/// picks the static one because only it matches protocolRecv.
		/// </summary>
		protected static readonly Dictionary<int, CProtocol> m_dicRecvProtocol = new Dictionary<int, CProtocol>() {
			{ -314559263, new CProtocol( -314559263, recvSyncMyCharacter, "recvSyncMyCharacter" ) },
			{ 1382777984, new CProtocol( 1382777984, recvEarlierOtherCharacters, "recvEarlierOtherCharacters" ) },
			{ -1918369055, new CProtocol( -1918369055, recvNewCharacter, "recvNewCharacter" ) },
			{ -2036487967, new CProtocol( -2036487967, recvOtherMoving, "recvOtherMoving" ) },
			{ -303934751, new CProtocol( -303934751, recvForceReposition, "recvForceReposition" ) },
			{ 1342725912, new CProtocol( 1342725912, recvChangeAuthorizedChat, "recvChangeAuthorizedChat" ) },
			{ 1479637533, new CProtocol( 1479637533, recvStageCameraSetting, "recvStageCameraSetting" ) },
			{ -2088444703, new CProtocol( -2088444703, recvEnterQuest, "recvEnterQuest" ) },
			{ -2088526111, new CProtocol( -2088526111, recvLeaveQuest, "recvLeaveQuest" ) },
			{ -2029091103, new CProtocol( -2029091103, recvLoginResult, "recvLoginResult" ) },
			{ -314292511, new CProtocol( -314292511, recvLogoutCharacter, "recvLogoutCharacter" ) },
			{ 1378743252, new CProtocol( 1378743252, recvMultipleLoginDetection, "recvMultipleLoginDetection" ) },
			{ 1484609068, new CProtocol( 1484609068, recvSyncPlayerPosition, "recvSyncPlayerPosition" ) },
			{ -1920695071, new CProtocol( -1920695071, recvUpdateAvatar, "recvUpdateAvatar" ) },
			{ -1702722335, new CProtocol( -1702722335, recvUpdateSetting, "recvUpdateSetting" ) },
			{ 1425341262, new CProtocol( 1425341262, recvInvitationSignboards, "recvInvitationSignboards" ) },
			{ -1203651871, new CProtocol( -1203651871, recvFinishingQuest, "recvFinishingQuest" ) },
			{ 1230088308, new CProtocol( 1230088308, recvSyncInvitationSignboard, "recvSyncInvitationSignboard" ) },
			{ 970628295, new CProtocol( 970628295, recvChangeNumberOfParticipants, "recvChangeNumberOfParticipants" ) },
			{ -261329695, new CProtocol( -261329695, recvUnjoinableQuest, "recvUnjoinableQuest" ) },
			{ -1237306143, new CProtocol( -1237306143, recvSyncEmojiStamp, "recvSyncEmojiStamp" ) },
			{ 1379585944, new CProtocol( 1379585944, recvSyncObstacleEmojiStamp, "recvSyncObstacleEmojiStamp" ) },
		};

		/// <summary>
		/// Subscribers get the very payload object that the virtual hook receives next, so a
		/// subscriber that changes its fields changes what the hook sees.
		/// </summary>
		public event DelegateTypeSyncMyCharacter OnRecvSyncMyCharacter;
		public event DelegateTypeEarlierOtherCharacters OnRecvEarlierOtherCharacters;
		public event DelegateTypeNewCharacter OnRecvNewCharacter;
		public event DelegateTypeOtherMoving OnRecvOtherMoving;
		public event DelegateTypeForceReposition OnRecvForceReposition;
		public event DelegateTypeChangeAuthorizedChat OnRecvChangeAuthorizedChat;
		private DelegateTypeStageCameraSetting OnRecvStageCameraSetting;
		public event DelegateTypeEnterQuest OnRecvEnterQuest;
		public event DelegateTypeLeaveQuest OnRecvLeaveQuest;
		public event DelegateTypeLoginResult OnRecvLoginResult;
		public event DelegateTypeLogoutCharacter OnRecvLogoutCharacter;
		private DelegateTypeMultipleLoginDetection OnRecvMultipleLoginDetection;
		private DelegateTypeSyncPlayerPosition OnRecvSyncPlayerPosition;
		public event DelegateTypeUpdateAvatar OnRecvUpdateAvatar;
		private DelegateTypeUpdateSetting OnRecvUpdateSetting;
		public event DelegateTypeInvitationSignboards OnRecvInvitationSignboards;
		public event DelegateTypeFinishingQuest OnRecvFinishingQuest;
		public event DelegateTypeSyncInvitationSignboard OnRecvSyncInvitationSignboard;
		public event DelegateTypeChangeNumberOfParticipants OnRecvChangeNumberOfParticipants;
		public event DelegateTypeUnjoinableQuest OnRecvUnjoinableQuest;
		private DelegateTypeSyncEmojiStamp OnRecvSyncEmojiStamp;
		private DelegateTypeSyncObstacleEmojiStamp OnRecvSyncObstacleEmojiStamp;

		/// <summary>
		/// The type is looked up before decoding, so an unknown type fails without touching buf.
		/// Exceptions from decoding, unboxing, subscribers or hooks are not caught here and reach
		/// the caller.
		/// </summary>
		public void Dispatch( int type, byte[] buf )
		{
			CProtocol proto;
			if ( m_dicRecvProtocol.TryGetValue( type, out proto ) ) {
				// The handler's int result is discarded, so nothing a hook returns affects
				// dispatching.
				proto.recv( this, MsgPackDecoder.Decode( buf ) );
			}
			else {
				// Unknown types raise an exception instead of being skipped, so a caller that
				// wants to keep reading must catch IllegalMessageIdException.
				throw new IllegalMessageIdException( type );
			}
		}

		/// <summary>
		/// The default hook does nothing and returns 0; a subclass overrides it to react after
		/// event subscribers have already run.
		/// </summary>
		protected virtual int recvSyncMyCharacter( SyncMyCharacter param ) { return 0; }
		private static int recvSyncMyCharacter( LobbyServerSessionReceiver self, IDecoded v )
		{
			SyncMyCharacter param;
			// Boxers fills param through the out parameter from the decoded value.
			Boxers.Unbox_SyncMyCharacter( out param, v );
			// Copying the event to a local before the null check means a subscriber removed on
			// another thread between the check and the call can't cause a NullReferenceException.
			var ev = self.OnRecvSyncMyCharacter; if ( ev != null ) ev( param );
			// If a subscriber throws, this call is never reached and the hook does not see the
			// message.
			return self.recvSyncMyCharacter( param );
		}
		/// <summary>
		/// Receives the list of OtherCharacter records as one array payload, delivered in a single
		/// call.
		/// </summary>
		protected virtual int recvEarlierOtherCharacters( EarlierOtherCharacters param ) { return 0; }
		private static int recvEarlierOtherCharacters( LobbyServerSessionReceiver self, IDecoded v )
		{
			EarlierOtherCharacters param;
			Boxers.Unbox_EarlierOtherCharacters( out param, v );
			var ev = self.OnRecvEarlierOtherCharacters; if ( ev != null ) ev( param );
			return self.recvEarlierOtherCharacters( param );
		}
		/// <summary>
		/// Delivers a single OtherCharacter, the same record type that the earlier-characters list
		/// carries.
		/// </summary>
		protected virtual int recvNewCharacter( NewCharacter param ) { return 0; }
		private static int recvNewCharacter( LobbyServerSessionReceiver self, IDecoded v )
		{
			NewCharacter param;
			Boxers.Unbox_NewCharacter( out param, v );
			var ev = self.OnRecvNewCharacter; if ( ev != null ) ev( param );
			return self.recvNewCharacter( param );
		}
		/// <summary>
		/// The payload pairs a PlayerID with a Movement, so the hook learns which player moved and
		/// the movement data.
		/// </summary>
		protected virtual int recvOtherMoving( OtherMoving param ) { return 0; }
		private static int recvOtherMoving( LobbyServerSessionReceiver self, IDecoded v )
		{
			OtherMoving param;
			Boxers.Unbox_OtherMoving( out param, v );
			var ev = self.OnRecvOtherMoving; if ( ev != null ) ev( param );
			return self.recvOtherMoving( param );
		}
		/// <summary>
		/// The payload holds an array of Reposition entries, each pairing a PlayerID with a
		/// position, so one message can carry several players.
		/// </summary>
		protected virtual int recvForceReposition( ForceReposition param ) { return 0; }
		private static int recvForceReposition( LobbyServerSessionReceiver self, IDecoded v )
		{
			ForceReposition param;
			Boxers.Unbox_ForceReposition( out param, v );
			var ev = self.OnRecvForceReposition; if ( ev != null ) ev( param );
			return self.recvForceReposition( param );
		}
		/// <summary>
		/// The payload is only the authorized flag.
		/// </summary>
		protected virtual int recvChangeAuthorizedChat( ChangeAuthorizedChat param ) { return 0; }
		private static int recvChangeAuthorizedChat( LobbyServerSessionReceiver self, IDecoded v )
		{
			ChangeAuthorizedChat param;
			Boxers.Unbox_ChangeAuthorizedChat( out param, v );
			var ev = self.OnRecvChangeAuthorizedChat; if ( ev != null ) ev( param );
			return self.recvChangeAuthorizedChat( param );
		}
		/// <summary>
		/// OnRecvStageCameraSetting is a private delegate field rather than an event, so only code
		/// inside this class can assign it; outside code reaches this message by overriding the
		/// hook.
		/// </summary>
		protected virtual int recvStageCameraSetting( StageCameraSetting param ) { return 0; }
		private static int recvStageCameraSetting( LobbyServerSessionReceiver self, IDecoded v )
		{
			StageCameraSetting param;
			Boxers.Unbox_StageCameraSetting( out param, v );
			var ev = self.OnRecvStageCameraSetting; if ( ev != null ) ev( param );
			return self.recvStageCameraSetting( param );
		}
		/// <summary>
		/// The payload carries just a PlayerID.
		/// </summary>
		protected virtual int recvEnterQuest( EnterQuest param ) { return 0; }
		private static int recvEnterQuest( LobbyServerSessionReceiver self, IDecoded v )
		{
			EnterQuest param;
			Boxers.Unbox_EnterQuest( out param, v );
			var ev = self.OnRecvEnterQuest; if ( ev != null ) ev( param );
			return self.recvEnterQuest( param );
		}
		/// <summary>
		/// Built the same way as the enter handler, with an identical PlayerID-only payload.
		/// </summary>
		protected virtual int recvLeaveQuest( LeaveQuest param ) { return 0; }
		private static int recvLeaveQuest( LobbyServerSessionReceiver self, IDecoded v )
		{
			LeaveQuest param;
			Boxers.Unbox_LeaveQuest( out param, v );
			var ev = self.OnRecvLeaveQuest; if ( ev != null ) ev( param );
			return self.recvLeaveQuest( param );
		}
		/// <summary>
		/// Subscribers and the hook both receive the result whether success is true or false;
		/// nothing here branches on it.
		/// </summary>
		protected virtual int recvLoginResult( LoginResult param ) { return 0; }
		private static int recvLoginResult( LobbyServerSessionReceiver self, IDecoded v )
		{
			LoginResult param;
			Boxers.Unbox_LoginResult( out param, v );
			var ev = self.OnRecvLoginResult; if ( ev != null ) ev( param );
			return self.recvLoginResult( param );
		}
		protected virtual int recvLogoutCharacter( LogoutCharacter param ) { return 0; }
		private static int recvLogoutCharacter( LobbyServerSessionReceiver self, IDecoded v )
		{
			LogoutCharacter param;
			Boxers.Unbox_LogoutCharacter( out param, v );
			var ev = self.OnRecvLogoutCharacter; if ( ev != null ) ev( param );
			return self.recvLogoutCharacter( param );
		}
		/// <summary>
		/// Like the camera setting, this message has a private delegate field, so only an override
		/// of this hook can observe it from a subclass.
		/// </summary>
		protected virtual int recvMultipleLoginDetection( MultipleLoginDetection param ) { return 0; }
		private static int recvMultipleLoginDetection( LobbyServerSessionReceiver self, IDecoded v )
		{
			MultipleLoginDetection param;
			Boxers.Unbox_MultipleLoginDetection( out param, v );
			var ev = self.OnRecvMultipleLoginDetection; if ( ev != null ) ev( param );
			return self.recvMultipleLoginDetection( param );
		}
		/// <summary>
		/// Also backed by a private delegate field; the payload pairs a PlayerID with a
		/// PlayerPosition.
		/// </summary>
		protected virtual int recvSyncPlayerPosition( SyncPlayerPosition param ) { return 0; }
		private static int recvSyncPlayerPosition( LobbyServerSessionReceiver self, IDecoded v )
		{
			SyncPlayerPosition param;
			Boxers.Unbox_SyncPlayerPosition( out param, v );
			var ev = self.OnRecvSyncPlayerPosition; if ( ev != null ) ev( param );
			return self.recvSyncPlayerPosition( param );
		}
		protected virtual int recvUpdateAvatar( UpdateAvatar param ) { return 0; }
		private static int recvUpdateAvatar( LobbyServerSessionReceiver self, IDecoded v )
		{
			UpdateAvatar param;
			Boxers.Unbox_UpdateAvatar( out param, v );
			var ev = self.OnRecvUpdateAvatar; if ( ev != null ) ev( param );
			return self.recvUpdateAvatar( param );
		}
		/// <summary>
		/// UpdateSetting has no fields, so this hook learns only that the message arrived; its
		/// delegate field is private as well.
		/// </summary>
		protected virtual int recvUpdateSetting( UpdateSetting param ) { return 0; }
		private static int recvUpdateSetting( LobbyServerSessionReceiver self, IDecoded v )
		{
			UpdateSetting param;
			Boxers.Unbox_UpdateSetting( out param, v );
			var ev = self.OnRecvUpdateSetting; if ( ev != null ) ev( param );
			return self.recvUpdateSetting( param );
		}
		/// <summary>
		/// Delivers the whole signboard list as an array, while the sync-signboard message further
		/// down carries one signboard at a time.
		/// </summary>
		protected virtual int recvInvitationSignboards( InvitationSignboards param ) { return 0; }
		private static int recvInvitationSignboards( LobbyServerSessionReceiver self, IDecoded v )
		{
			InvitationSignboards param;
			Boxers.Unbox_InvitationSignboards( out param, v );
			var ev = self.OnRecvInvitationSignboards; if ( ev != null ) ev( param );
			return self.recvInvitationSignboards( param );
		}
		/// <summary>
		/// The payload is only an InvitationSignboardID.
		/// </summary>
		protected virtual int recvFinishingQuest( FinishingQuest param ) { return 0; }
		private static int recvFinishingQuest( LobbyServerSessionReceiver self, IDecoded v )
		{
			FinishingQuest param;
			Boxers.Unbox_FinishingQuest( out param, v );
			var ev = self.OnRecvFinishingQuest; if ( ev != null ) ev( param );
			return self.recvFinishingQuest( param );
		}
		protected virtual int recvSyncInvitationSignboard( SyncInvitationSignboard param ) { return 0; }
		private static int recvSyncInvitationSignboard( LobbyServerSessionReceiver self, IDecoded v )
		{
			SyncInvitationSignboard param;
			Boxers.Unbox_SyncInvitationSignboard( out param, v );
			var ev = self.OnRecvSyncInvitationSignboard; if ( ev != null ) ev( param );
			return self.recvSyncInvitationSignboard( param );
		}
		/// <summary>
		/// The participant count arrives as a byte, limiting it to 0 through 255.
		/// </summary>
		protected virtual int recvChangeNumberOfParticipants( ChangeNumberOfParticipants param ) { return 0; }
		private static int recvChangeNumberOfParticipants( LobbyServerSessionReceiver self, IDecoded v )
		{
			ChangeNumberOfParticipants param;
			Boxers.Unbox_ChangeNumberOfParticipants( out param, v );
			var ev = self.OnRecvChangeNumberOfParticipants; if ( ev != null ) ev( param );
			return self.recvChangeNumberOfParticipants( param );
		}
		/// <summary>
		/// Like the finishing message, the payload is only an InvitationSignboardID.
		/// </summary>
		protected virtual int recvUnjoinableQuest( UnjoinableQuest param ) { return 0; }
		private static int recvUnjoinableQuest( LobbyServerSessionReceiver self, IDecoded v )
		{
			UnjoinableQuest param;
			Boxers.Unbox_UnjoinableQuest( out param, v );
			var ev = self.OnRecvUnjoinableQuest; if ( ev != null ) ev( param );
			return self.recvUnjoinableQuest( param );
		}
		/// <summary>
		/// Backed by a private delegate field; the payload holds a PlayerID, a network ID and an
		/// IconID.
		/// </summary>
		protected virtual int recvSyncEmojiStamp( SyncEmojiStamp param ) { return 0; }
		private static int recvSyncEmojiStamp( LobbyServerSessionReceiver self, IDecoded v )
		{
			SyncEmojiStamp param;
			Boxers.Unbox_SyncEmojiStamp( out param, v );
			var ev = self.OnRecvSyncEmojiStamp; if ( ev != null ) ev( param );
			return self.recvSyncEmojiStamp( param );
		}
		/// <summary>
		/// Backed by a private delegate field; the payload identifies its target by a plain string
		/// id rather than a PlayerID.
		/// </summary>
		protected virtual int recvSyncObstacleEmojiStamp( SyncObstacleEmojiStamp param ) { return 0; }
		private static int recvSyncObstacleEmojiStamp( LobbyServerSessionReceiver self, IDecoded v )
		{
			SyncObstacleEmojiStamp param;
			Boxers.Unbox_SyncObstacleEmojiStamp( out param, v );
			var ev = self.OnRecvSyncObstacleEmojiStamp; if ( ev != null ) ev( param );
			return self.recvSyncObstacleEmojiStamp( param );
		}
	}
}
