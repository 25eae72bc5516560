/*
 * Turns typed game messages into TCP traffic and back. ActionServerSessionBase extends
 * CTcpClientMgr, owns a receiver, and creates one ActionServerSessionSender bound to itself. Each
 * Send method of the sender boxes its message object and encodes it with MsgPackEncoder. It then
 * hands the bytes and an integer type code, fixed for that message class, to the session's
 * SendRaw. Incoming traffic takes the reverse path: Dispatch passes a type code and raw buffer
 * unchanged to the receiver.
 */
using System;

namespace SolteRex.Action
{
	public class ActionServerSessionSender : ISender
	{
		/// <summary>
		/// Set once by the constructor and used by every Send method.
		/// </summary>
		ActionServerSessionBase session;

		public ActionServerSessionSender(ActionServerSessionBase session)
		{
			this.session = session;
		}

		/// <summary>
		/// Every Send method takes the same two steps: box and encode the message, then call
		/// SendRaw with that class's type code. Each method returns 0 in every case, so the return
		/// value carries no send status.
		/// </summary>
		public int SendMyCharacter(MyCharacter param)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_MyCharacter(param));
			this.session.SendRaw(-2032934687, body);
			return 0;
		}

		public int SendMoving(Moving param)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_Moving(param));
			this.session.SendRaw(-2144026399, body);
			return 0;
		}

		public int SendDebugCommand(DebugCommand param)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_DebugCommand(param));
			this.session.SendRaw(-1931655455, body);
			return 0;
		}

		/// <summary>
		/// param defaults to null, so callers may omit it. The value is passed to the boxer as
		/// given.
		/// </summary>
		public int SendLoadCompleteNotification(LoadCompleteNotification param = null)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_LoadCompleteNotification(param));
			this.session.SendRaw(1437815757, body);
			return 0;
		}

		public int SendCompleteAutoCharacterChanging(CompleteAutoCharacterChanging param = null)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_CompleteAutoCharacterChanging(param));
			this.session.SendRaw(1386624256, body);
			return 0;
		}

		public int SendChangePlayerCharacter(ChangePlayerCharacter param)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_ChangePlayerCharacter(param));
			this.session.SendRaw(1385489952, body);
			return 0;
		}

		public int SendLoginRequest(LoginRequest param)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_LoginRequest(param));
			this.session.SendRaw(-1909946655, body);
			return 0;
		}

		public int SendLogoutRequest(LogoutRequest param = null)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_LogoutRequest(param));
			this.session.SendRaw(-1672165663, body);
			return 0;
		}

		public int SendPlayerAttack(PlayerAttack param)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_PlayerAttack(param));
			this.session.SendRaw(-1929432351, body);
			return 0;
		}

		public int SendCompleteClientPlayerWarp(CompleteClientPlayerWarp param = null)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_CompleteClientPlayerWarp(param));
			this.session.SendRaw(1264681320, body);
			return 0;
		}

		public int SendPlayerWaza(PlayerWaza param)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_PlayerWaza(param));
			this.session.SendRaw(-2093272351, body);
			return 0;
		}

		public int SendBlowStartedByClient(BlowStartedByClient param)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_BlowStartedByClient(param));
			this.session.SendRaw(1232316914, body);
			return 0;
		}

		public int SendBlowFinishedByClient(BlowFinishedByClient param)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_BlowFinishedByClient(param));
			this.session.SendRaw(1086246252, body);
			return 0;
		}

		public int SendSkillCancelRequest(SkillCancelRequest param)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_SkillCancelRequest(param));
			this.session.SendRaw(1409533500, body);
			return 0;
		}

		public int SendEmojiStamp(EmojiStamp param)
		{
			byte[] body = MsgPackEncoder.Encode(Boxers.Box_EmojiStamp(param));
			this.session.SendRaw(-2090606367, body);
			return 0;
		}

	}


	public class ActionServerSessionBase : CTcpClientMgr, IHandset
	{
		/// <summary>
		/// Created during field initialization, before the constructor body runs, and exposed to
		/// callers only as IReceiver.
		/// </summary>
		ActionServerSessionReceiver receiver = new ActionServerSessionReceiver();

		public ActionServerSessionBase()
		{
			// Passing this routes every outgoing message through this session's SendRaw. Sender
			// has a private setter, and this is the only place shown that assigns it.
			this.Sender = new ActionServerSessionSender(this);
		}

		public IReceiver Receiver
		{
			get { return receiver; }
		}

		public ISender Sender
		{
			get;
			private set;
		}

		/// <summary>
		/// Does no decoding here; the receiver gets the type code and buffer exactly as given.
		/// </summary>
		public void Dispatch(int type, byte[] buf)
		{
			receiver.Dispatch(type, buf);
		}
	}
}
