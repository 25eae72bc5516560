// Stand-in for the game's lobby server: SolteRex.Lobby messages over CTcpClientMgr frames (login, own avatar, one other player, one quest signboard) and the area-chat invitation.
using System;
using System.Collections.Generic;
using System.Linq;
using SolteRex;
using SolteRex.Lobby;
using Sharp.Xmpp.Server;
using Boxers = SolteRex.Lobby.Boxers;

namespace Galvezo.Server
{
    public static class LobbyServer
    {
        // Message ids of LobbyServerSessionSender (client -> server).
        const int MyCharacterId = -2032934687;
        const int MovingId = -2144026399;
        const int LoginRequestId = -1909946655;
        const int LogoutRequestId = -1672165663;
        // Message ids of LobbyServerSessionReceiver (server -> client).
        public const int SyncMyCharacterId = -314559263;
        public const int EarlierOtherCharactersId = 1382777984;
        public const int OtherMovingId = -2036487967;
        public const int LoginResultId = -2029091103;
        public const int InvitationSignboardsId = 1425341262;
        public const int FinishingQuestId = -1203651871;

        /// <summary>The map bundle models/map/&lt;MapName&gt; the lobby's LoginResult names.</summary>
        public const string MapName = "lobby_00020_10";
        public const string MasterId = "Chr_Gon_5010";
        public const string OtherPlayerId = "2001";
        public const string OtherPlayerName = "ゲスト";
        public const string OtherMasterId = "Chr_Kil_5010";
        public const int SignboardId = 1;
        public const string SignboardQuestId = "Quest_Sto_N_001_B_001";
        public const string ChatRoom = "lobby_1";

        static readonly CurrentFrameServer s_Server = new CurrentFrameServer();

        internal static FrameServer Start(ServerSettings settings)
        {
            return s_Server.Server = new FrameServer("lobby", settings.Host, settings.Lobby, Handle);
        }

        /// <summary>The ids of the messages the clients sent, in order (heartbeat answers left out).</summary>
        public static int[] ReceivedMessageIds
        {
            get { return s_Server.Received; }
        }

        public static void ClearReceived()
        {
            s_Server.ClearReceived();
        }

        /// <summary>Sends a message (the Boxers' positional array, e.g. new object[] { ... }) to every logged-in client; answers how many got it.</summary>
        public static int Send(int messageId, object[] boxed)
        {
            return s_Server.SendToLoggedIn(messageId, boxed);
        }

        /// <summary>Withdraws the signboard: FinishingQuest for it, which the client's signboard syncronizer takes down.</summary>
        public static int WithdrawSignboard()
        {
            return Send(FinishingQuestId, new object[] { SignboardId });
        }

        static IEnumerable<FrameConnection> LoggedIn()
        {
            return s_Server.Connections.Where(c => c.LoggedIn);
        }

        static void Handle(FrameConnection connection, int messageId, byte[] body)
        {
            if (messageId == LoginRequestId) Login(connection, MsgPackDecoder.Decode(body).UnboxArray());
            else if (!connection.LoggedIn) return;
            else if (messageId == MyCharacterId) SyncMyCharacter(connection, MsgPackDecoder.Decode(body).UnboxArray());
            else if (messageId == MovingId) Moving(connection, MsgPackDecoder.Decode(body).UnboxArray());
            else if (messageId == LogoutRequestId) connection.Close();
        }

        // LoginRequest [playerID, authToken] -> LoginResult [success, reason, playerID, networkID, mapName]; then the area-chat invitation.
        static void Login(FrameConnection connection, IDecoded[] request)
        {
            string playerId, token;
            Boxers.Unbox_string(out playerId, request[0]);
            Boxers.Unbox_string(out token, request[1]);
            if (token != ApiAnswers.LobbyToken)
            {
                connection.Send(LoginResultId, new object[] { false, (int)LoginResultReason.FailedToAuthLogin, playerId, connection.NetworkId, "" });
                return;
            }
            connection.PlayerId = playerId;
            connection.LoggedIn = true;
            connection.Send(LoginResultId, new object[] { true, (int)LoginResultReason.None, playerId, connection.NetworkId, MapName });
            var service = ApiAnswers.ChatService;
            ChatServer.Get(StandIns.Settings.Host).Invite(ChatRoom + "@muc." + service, playerId + "@" + service);
        }

        // MyCharacter [playerID, playerName, modelParts, movement] -> the players and signboards already in the lobby, then SyncMyCharacter.
        // The signboard syncronizer keeps signboards that come before the own avatar and takes them up (with their host
        // players) when SyncMyCharacter creates it; InvitationSignboards after that is ignored, so the avatar comes last.
        static void SyncMyCharacter(FrameConnection connection, IDecoded[] request)
        {
            var other = new object[]
            {
                OtherPlayerId, 9000u, OtherMasterId, OtherPlayerName, (int)PlayerClass.Warrior, new object[0],
                BoxMovement(MovementType.Stopping, 2f, 2f, 2f, 2f, 180f), false,
            };
            connection.Send(EarlierOtherCharactersId, new object[] { new object[] { other } });
            connection.Send(OtherMovingId, new object[] { OtherPlayerId, BoxMovement(MovementType.Stopping, 2f, 2f, 4f, 2f, 90f) });
            var signboard = new object[] { OtherPlayerId, SignboardQuestId, (int)QuestDifficulty.Normal, SignboardId, (byte)1 };
            connection.Send(InvitationSignboardsId, new object[] { new object[] { signboard } });
            connection.Send(SyncMyCharacterId, new object[]
            {
                connection.PlayerId, connection.NetworkId, MasterId, ApiAnswers.PlayerName, new object[] { 0f, 0f, 0f },
            });
        }

        // Moving [movement] -> OtherMoving [playerID, movement] to the other clients.
        static void Moving(FrameConnection connection, IDecoded[] request)
        {
            Movement movement;
            Boxers.Unbox_Movement(out movement, request[0]);
            foreach (var other in LoggedIn().Where(c => c != connection))
                other.Send(OtherMovingId, new object[] { connection.PlayerId, Boxers.Box_Movement(movement) });
        }

        static object BoxMovement(MovementType type, float fromX, float fromZ, float toX, float toZ, float angle)
        {
            return Boxers.Box_Movement(new Movement { type = type, speed = 3f, speedFactor = 1f, fromX = fromX, fromZ = fromZ, toX = toX, toZ = toZ, angle = new Degree(angle) });
        }
    }
}
