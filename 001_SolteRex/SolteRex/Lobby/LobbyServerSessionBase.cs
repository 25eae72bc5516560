
/*
 * Binds one TCP client session to a lobby receiver and sender: Dispatch forwards incoming messages
 * to the receiver, and the sender writes back through this same session.
 */
namespace SolteRex.Lobby {
	public class LobbyServerSessionBase : CTcpClientMgr, IHandset {
		LobbyServerSessionReceiver receiver = new LobbyServerSessionReceiver();

		public LobbyServerSessionBase()
		{
			Sender = new LobbyServerSessionSender( this );
		}

		public IReceiver Receiver {
			get { return receiver; }
		}

		public ISender Sender { get; private set; }

		public void Dispatch( int type, byte[] buf )
		{
			receiver.Dispatch( type, buf );
		}
	}
}
