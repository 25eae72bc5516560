/*
 * Tests of the message protocol below the game's sessions. The first tests encode a MsgPack body
 * by hand and pass it to a session's Dispatch with a message id, then check that the matching
 * receiver event fires with the decoded fields; an unknown id must throw. The TCP test connects a
 * real session to a local listener, then checks the frame the session writes and how it reads
 * frames back. The listener takes a frame that arrives in two parts, and a closed peer raises
 * OnDisconnected. Events fire only while Update is called, which Pump does in a loop.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using SolteRex;
using Xunit;
using ActionMsg = SolteRex.Action;
using LobbyMsg = SolteRex.Lobby;

namespace Galvezo.Tests
{
	public class ProtocolTests
	{
		/// <summary>
		/// Message ids the sessions dispatch on, used as they stand.
		/// </summary>
		const int OtherMovingId = -2036487967;
		const int LobbyLoginResultId = -2029091103;
		const int MovingId = -2144026399;

		/// <summary>
		/// Each field has a distinct value, so a field decoded into the wrong place changes a
		/// compared value.
		/// </summary>
		static ActionMsg.Movement SampleMovement()
		{
			return new ActionMsg.Movement { type = ActionMsg.MovementType.Stopping, speed = 3.5f, speedFactor = 1.25f, fromX = 1f, fromZ = -2f, toX = 4f, toZ = 8f, angle = new Degree(90f) };
		}

		[Fact]
		public void ActionMessageDispatchedByIdRaisesItsEvent()
		{
			// The body is a MsgPack array of the message's boxed fields in order: player id, then
			// movement.
			var body = MsgPackEncoder.Encode(new object[] { ActionMsg.Boxers.Box_PlayerID(new PlayerID("p1")), ActionMsg.Boxers.Box_Movement(SampleMovement()) });
			var session = new ActionMsg.ActionServerSessionBase();
			ActionMsg.OtherMoving got = null;
			session.Receiver.OnRecvOtherMoving += p => got = p;

			// Dispatch raises the event before returning, so got can be read straight after.
			session.Dispatch(OtherMovingId, body);

			Assert.Equal("p1", got.playerID.Value);
			Assert.Equal(ActionMsg.MovementType.Stopping, got.movement.type);
			Assert.Equal(new[] { 3.5f, 1.25f, 1f, -2f, 4f, 8f, 90f }, new[] { got.movement.speed, got.movement.speedFactor, got.movement.fromX, got.movement.fromZ, got.movement.toX, got.movement.toZ, got.movement.angle.Value });
		}

		[Fact]
		public void LobbyMessageDispatchedByIdRaisesItsEvent()
		{
			// The fields go in the order the login result decodes them: success, reason as an int,
			// player id, network id as uint, map name.
			var body = MsgPackEncoder.Encode(new object[] { true, (int)LobbyMsg.LoginResultReason.MultipleLogin, "p2", 7u, "lobby_01" });
			var session = new LobbyMsg.LobbyServerSessionBase();
			LobbyMsg.LoginResult got = null;
			session.Receiver.OnRecvLoginResult += p => got = p;

			session.Dispatch(LobbyLoginResultId, body);

			Assert.True(got.success);
			Assert.Equal(LobbyMsg.LoginResultReason.MultipleLogin, got.reason);
			Assert.Equal("p2", got.playerID.Value);
			Assert.Equal(7u, got.networkID);
			Assert.Equal("lobby_01", got.mapName);
		}

		[Fact]
		public void UnknownMessageIdThrows()
		{
			// 0x90 is an empty MsgPack array. The exception carries the rejected id in MessageId.
			Assert.Equal(12345, Assert.Throws<IllegalMessageIdException>(() => new ActionMsg.ActionServerSessionBase().Dispatch(12345, new byte[] { 0x90 })).MessageId);
			Assert.Throws<IllegalMessageIdException>(() => new LobbyMsg.LobbyServerSessionBase().Dispatch(12345, new byte[] { 0x90 }));
		}

		[Fact]
		public void TcpClientSendsAndReceivesWholeFrames()
		{
			// Port 0 lets the system choose a free port, which is then read back from
			// LocalEndpoint.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var session = new ActionMsg.ActionServerSessionBase();
			// The placeholder tells "callback not called yet" apart from "called with null", which
			// is how a successful connect is reported.
			Exception connectError = new Exception("not connected");
			session.BeginConnect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, (c, e) => connectError = e);
			using (var peer = listener.AcceptTcpClient()) {
				// The connect callback fires only during Update, so Pump calls Update until the
				// placeholder has been replaced.
				Pump(session, () => connectError == null || connectError.Message != "not connected");
				Assert.Null(connectError);

				session.Sender.SendMoving(new ActionMsg.Moving { movement = SampleMovement() });
				var stream = peer.GetStream();
				// A frame starts with a header of HeaderSize bytes: the body length is read at
				// offset 0 and the message id at offset 4.
				var header = ReadExactly(stream, CTcpClientMgr.HeaderSize);
				Assert.Equal(MovingId, CTcpClientMgr.ReadInt32(header, 4));
				var body = ReadExactly(stream, CTcpClientMgr.ReadInt32(header, 0));
				// The body decodes to an array whose first item is the movement's array. 4f
				// appears only as toX in the sample, so index 5 is where toX lands.
				var sent = MsgPackDecoder.Decode(body).UnboxArray()[0].UnboxArray();
				Assert.Equal(4f, sent[5].UnboxFloat());

				int gotId = 0;
				byte[] gotBody = null;
				session.OnRecvPacket += (id, b) => { gotId = id; gotBody = b; };
				// The reply frame holds a 3-byte body with id 42, and the header is written with
				// the same helpers the client reads with.
				var reply = new byte[CTcpClientMgr.HeaderSize + 3];
				CTcpClientMgr.WriteInt32(reply, 0, 3);
				CTcpClientMgr.WriteInt32(reply, 4, 42);
				Array.Copy(new byte[] { 1, 2, 3 }, 0, reply, CTcpClientMgr.HeaderSize, 3);
				// Only the first five bytes go out at first, so the frame is incomplete when
				// Update runs.
				stream.Write(reply, 0, 5);
				stream.Flush();
				Thread.Sleep(50);
				session.Update();
				// A frame that has not fully arrived raises no packet; the rest is sent next and
				// the whole frame is delivered.
				Assert.Null(gotBody);
				stream.Write(reply, 5, reply.Length - 5);
				Pump(session, () => gotBody != null);
				Assert.Equal(42, gotId);
				Assert.Equal(new byte[] { 1, 2, 3 }, gotBody);

				bool disconnected = false;
				session.OnDisconnected += () => disconnected = true;
				// Closing the peer from the other end must raise OnDisconnected during a later
				// Update.
				peer.Close();
				Pump(session, () => disconnected);
			}
			listener.Stop();
		}

		/// <summary>
		/// Calls Update every 5 ms until the condition holds, and fails the test if it still does
		/// not hold after 5 seconds.
		/// </summary>
		static void Pump(CTcpClientMgr client, Func<bool> done)
		{
			var deadline = DateTime.UtcNow.AddSeconds(5);
			while (!done()) {
				Assert.True(DateTime.UtcNow < deadline, "timed out");
				client.Update();
				Thread.Sleep(5);
			}
		}

		static byte[] ReadExactly(NetworkStream stream, int count)
		{
			var bytes = new byte[count];
			// Stream.ReadExactly keeps reading until count bytes have arrived, or throws if the
			// stream ends first.
			stream.ReadExactly(bytes, 0, count);
			return bytes;
		}
	}
}
