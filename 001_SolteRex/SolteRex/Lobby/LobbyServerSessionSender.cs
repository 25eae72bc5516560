
/*
 * Turns lobby request objects into outgoing messages: each Send method boxes its payload with
 * Boxers, encodes it to MessagePack bytes, and passes the bytes with a fixed message type to the
 * owning session's SendRaw.
 */
namespace SolteRex.Lobby {
	public class LobbyServerSessionSender : ISender {
		/// <summary>
		/// Set once by the constructor; LobbyServerSessionBase passes itself here while it is still
		/// being constructed.
		/// </summary>
		LobbyServerSessionBase session;

		public LobbyServerSessionSender( LobbyServerSessionBase session )
		{
			this.session = session;
		}

		public int SendMyCharacter( MyCharacter param )
		{
			var v = Boxers.Box_MyCharacter( param );
			byte[] buf = MsgPackEncoder.Encode( v );
			session.SendRaw( -2032934687, buf );
			// Returns 0 whatever SendRaw does, so failures surface only as exceptions.
			return 0;
		}
		public int SendMoving( Moving param )
		{
			var v = Boxers.Box_Moving( param );
			byte[] buf = MsgPackEncoder.Encode( v );
			session.SendRaw( -2144026399, buf );
			return 0;
		}
		public int SendMoveToNpc( MoveToNpc param )
		{
			var v = Boxers.Box_MoveToNpc( param );
			byte[] buf = MsgPackEncoder.Encode( v );
			session.SendRaw( -2121252639, buf );
			return 0;
		}
		public int SendLoginRequest( LoginRequest param )
		{
			var v = Boxers.Box_LoginRequest( param );
			byte[] buf = MsgPackEncoder.Encode( v );
			session.SendRaw( -1909946655, buf );
			return 0;
		}
		public int SendLogoutRequest( LogoutRequest param )
		{
			var v = Boxers.Box_LogoutRequest( param );
			byte[] buf = MsgPackEncoder.Encode( v );
			session.SendRaw( -1672165663, buf );
			return 0;
		}
		public int SendEnterQuestFromSignboard( EnterQuestFromSignboard param )
		{
			var v = Boxers.Box_EnterQuestFromSignboard( param );
			byte[] buf = MsgPackEncoder.Encode( v );
			session.SendRaw( 1215631476, buf );
			return 0;
		}
	}
}
