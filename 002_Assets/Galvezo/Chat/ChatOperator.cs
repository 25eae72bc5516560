/*
 * Holds one process-wide XMPP client and the local user's JID in static fields, and exposes
 * connect, reconnect, room joining, sending and disconnect around them. Connect builds the JID
 * first and then runs a coroutine. The coroutine creates the client, hooks its message,
 * direct-invite, group-presence and error events, waits until it reports connected and joins the
 * given rooms. Incoming traffic is turned into the static onReceiveMessage, onKick and
 * onReceiveGroupInvite events, but only when Update is called while connected. Reconnect reuses
 * the existing client's host name and password and the stored JID, so it needs an earlier Connect.
 */
using Galvezo.Models.Player;
using Galvezo.Network.Rpc;
using System;
using System.Collections;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Sharp.Xmpp;
using Sharp.Xmpp.Client;
using UnityEngine;
using Sharp.Xmpp.Extensions;
using Sharp.Xmpp.Im;
using UniRx;
using ErrorEventArgs = Sharp.Xmpp.Im.ErrorEventArgs;

namespace Galvezo.Chat
{
    /// <summary>
    /// Chatで使用されるXMPP通信を担う
    /// 実際の通信を行う仕組みはSharp.Xmppに依存
    /// </summary>
    public static class ChatOperator
    {
        /// メッセージ受信
        public static event Action<bool, string, Sharp.Xmpp.Im.Message> onReceiveMessage = (a,b,c) => { };

        /// <summary>
        /// チャット退室
        /// </summary>
        public static event Action onKick = () => { };

        /// <summary>
        /// グループへの招待受信
        /// </summary>
        public static event Action<string> onReceiveGroupInvite = a => { };
        
        /// <summary>
        /// Null until the first connect coroutine runs; Reconnect reads its host name and password,
        /// so it must have been created by an earlier Connect.
        /// </summary>
        private static XmppClient client;

        /// <summary>
        /// Set by Connect before the coroutine starts; its Node is the user name used as the room
        /// nickname and to recognize own messages and kicks.
        /// </summary>
        private static Jid myJid;

        public static bool IsConnected()
        {
            return client != null && client.Connected;
        }

        private static bool IsGroupChat(Jid jid)
        {
            return jid.Domain.Contains("muc.");
        }

        /// <summary>
        /// The client's events are raised only through DispatchEvents, so this must be called
        /// repeatedly; while disconnected nothing is dispatched.
        /// </summary>
        public static void Update()
        {
            if(IsConnected())
                client.DispatchEvents();
        }

        /// <summary>
        /// Jabberサーバへの接続
        /// </summary>
        /// <param name="service">サービス名</param>
        /// <param name="userName">ユーザー名</param>
        /// <param name="password">パスワード</param>
        public static IObservable<Unit> Connect(string hostName, string userName, string service, string password, params string[] belongRoom)
        {
            // An already connected client short-circuits to a completed single-unit observable,
            // and belongRoom is not joined in that case.
            if (IsConnected())
            {
                return Observable.ReturnUnit();
            }

            myJid = new Jid(string.Format("{0}@{1}", userName, service));
            return Observable.FromCoroutine(_ => ConnectCoroutine(hostName, userName, service, password, belongRoom));
        }

        public static IObservable<Unit> Reconnect(params string[] belongRoom)
        {
            if (IsConnected())
            {
                return Observable.ReturnUnit();
            }
            
            // Host name and password are read before Disconnect so the new client is built with
            // the same values; Disconnect itself only acts on a connected client.
            var hostName = client.Hostname;
            var password = client.Password;
            Disconnect();

            return Observable.FromCoroutine(_ => ConnectCoroutine(hostName, myJid.Node, myJid.Domain, password, belongRoom));
        }
        
        private static IEnumerator ConnectCoroutine(string hostname, string userName, string service, string password, params string[] belongRoom)
        {
            // Waits one frame after subscription before the client is created.
            yield return null;
            // Port 5222 is passed explicitly, and the certificate callback accepts a server
            // certificate only when SslPolicyErrors is None.
            client = new XmppClient(
                hostname,
                myJid.Node,
                myJid.Domain,
                password,
                5222,
                false,
                (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None);

            client.Message += RecvMessage;
            client.DirectInviteReceived += RecvGroupInvite;
            client.GroupPresenceChanged += RecvGroupPresenceChanged;
            client.Error += RecvError;
            client.Connect();

            // Polls once per frame until the client reports connected, with no timeout, so the
            // observable completes only after that happens.
            while (!client.Connected)
            {
                yield return null;
            }

            // Rooms are joined only once the connection is up, with the user name as nickname.
            JoinRoom(belongRoom);
        }

        /// <summary>
        /// 属しているルームに参加する
        /// </summary>
        public static void JoinRoom(string[] belongRoom)
        {
            // Each entry must be a full room JID string; an empty array joins nothing.
            for (int i = 0; i < belongRoom.Length; ++i)
            {
                client.JoinRoom(new Jid(belongRoom[i]), myJid.Node);
            }
        }

        /// <summary>
        /// 切断
        /// </summary>
        public static void Disconnect()
        {
            // Only a connected client is unhooked and closed; the client field keeps its reference
            // afterwards, which Reconnect reads for host name and password.
            if (!IsConnected())
            {
                return;
            }

            client.Message -= RecvMessage;
            client.DirectInviteReceived -= RecvGroupInvite;
            client.GroupPresenceChanged -= RecvGroupPresenceChanged;
            client.Error -= RecvError;

            // 切断する
            client.Close();
        }

        private static void RecvError(object a, ErrorEventArgs error)
        {
            Debug.LogError(error.Reason);
        }

        /// 受信した
        private static void RecvMessage(object a, MessageEventArgs args)
        {
            var jid = args.Jid;
            var from_address = string.Format("{0}@{1}", jid.Node, jid.Domain);

            // XMPP Jidには、同時に複数のリソース(接続先)が接続可能(というかしないと行けない)
            // ※ "資源(Resource)"と"自宅の玄関の鍵(Node)"を区別するために、あえてJidにはResourceとNodeが存在する
            // Nodeにユーザー名を使用し、Resourceに一意となる文字列を設定することで、
            // 別の接続先でメッセージが送信されたか判別することが可能
            // グループチャット場合は送信を行ったユーザーのJidにResourceとしてユーザー名が指定されている
            // 個チャの場合はNodeとして送り主のユーザー名が入っている
            bool myMessage;
            if (IsGroupChat(args.Jid))
            {
                myMessage = jid.Resource == myJid.Node;
            }
            else
            {
                myMessage = jid.Node == myJid.Node;
            }

            onReceiveMessage(myMessage, from_address, args.Message);
        }
        
        private static void RecvGroupInvite(object a, DirectInviteEventArgs args)
        {
            // Joins an invited room at once with the user's own node as nickname, then notifies
            // listeners with the room JID string.
            client.JoinRoom(args.ChatRoom, client.Jid.Node);
            onReceiveGroupInvite(args.ChatRoom.ToString());
        }

        private static void RecvGroupPresenceChanged(object a, GroupPresenceEventArgs args)
        {
            // Presence changes whose group JID node differs from the local user name are ignored;
            // only matching ones are checked for a kick status.
            if(args.Person.GroupJid.Node != myJid.Node)
                return;
            
            if (args.Statuses.Any(x => x == MucStatusType.Kick))
            {
                onKick();
            }
        }

        /// <summary>
        /// メッセージを送信する
        /// </summary>
        /// <param name="to">送信するJabber ID</param>
        /// <param name="message">送信するメッセージ</param>
        public static void SendMessage(string to, string message)
        {
            // The checks run in this order: an empty destination is logged and ignored, an address
            // without '@' throws FormatException, and an empty message is dropped. So a bad
            // address throws even when the message is empty.
            if (string.IsNullOrEmpty(to))
            {
                Debug.LogWarning("Could not find destination to send message. We can use world and area chat now.");
                return;
            }

            if (!to.Contains("@"))
            {
                throw new FormatException("\"@\" is required for jabberID. ex.user@localhost");
            }

            if (string.IsNullOrEmpty(message))
            {
                return;
            }

            var jid = new Jid(to);
            // Uses the same "muc." test as incoming messages: room addresses go out as Groupchat
            // messages and all others as one-to-one Chat messages.
            var type = IsGroupChat(jid) ? MessageType.Groupchat : MessageType.Chat;
            client.SendMessage(jid, message, type:type);
        }
    }
}
