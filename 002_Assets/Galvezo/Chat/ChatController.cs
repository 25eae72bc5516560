/*
 * Connects the XMPP chat client to the game. Connect loads groups and notification settings
 * through web requests into a ChatModel, then joins their rooms. ChatOperator's static events,
 * pumped from Update, feed received messages, invites and kicks back into that model and into the
 * chat window. Outgoing text, stamps and quest recruitments are serialised to JSON and dropped
 * when chat is not connected. Area-room messages and stamps are also raised as events for the
 * scene, and recruitments are remembered so CloseAllChatWindows can withdraw them when a quest
 * ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Api;
using Galvezo.Network.Rpc;
using Galvezo.Scene;
using Galvezo.UI;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Galvezo.Chat
{
    /// <summary>
    /// チャット全体の窓口
    /// ChatOperator(XMPP)で接続し、受信した発言をChatModelに積んでチャットウィンドウに出す
    /// エリアチャットの発言・スタンプはシーン側へイベントで渡す
    /// </summary>
    public class ChatController : SingletonMonoBehaviour<ChatController>
    {
        /// <summary>
        /// グループのカテゴリ: 雑談
        /// </summary>
        public static readonly string groupCategoryTalk = "talk";

        /// <summary>
        /// グループのカテゴリ: クエスト募集
        /// </summary>
        public static readonly string groupCategoryRecruitment = "recruitment";

        /// <summary>
        /// スタンプ一覧の「同行募集」
        /// </summary>
        private static readonly IconID AccompanyStamp = new IconID("accompany");

        /// <summary>
        /// エリアチャットの発言(発言者, 本文, NGワード判定)
        /// </summary>
        public event Action<PlayerID, string, IObservable<bool>> onRecvMessage = (a, b, c) => { };

        /// <summary>
        /// エリアチャットのスタンプ(発言者, スタンプ)
        /// </summary>
        public event Action<PlayerID, IconID> onRecvStamp = (a, b) => { };

        private readonly ChatModel model = new ChatModel();

        /// <summary>
        /// Created lazily by Window and null until first requested, so other members check it
        /// before use.
        /// </summary>
        private ChatWindow window;

        private bool connected;

        /// <summary>
        /// True until told otherwise, so the window is restricted only after Authorized is set to
        /// false.
        /// </summary>
        private bool authorized = true;

        /// <summary>
        /// Empty until Connect stores the player's id.
        /// </summary>
        private string playerId = string.Empty;

        private IReadOnlyReactiveProperty<string> playerName;

        /// <summary>
        /// 自分が同行募集を出したルームとステージ
        /// </summary>
        private List<KeyValuePair<string, int>> recruits = new List<KeyValuePair<string, int>>();

        /// <summary>
        /// 発言に添える自キャラのマスターID
        /// </summary>
        public string OwnMasterId { get; set; }

        /// <summary>
        /// クエストの結果表示中
        /// </summary>
        public bool InResult { get; private set; }

        /// <summary>
        /// チャットの利用が許可されているか(ロビーサーバーから通知)
        /// </summary>
        public bool Authorized
        {
            get { return authorized; }
            set
            {
                authorized = value;
                if (window != null)
                {
                    window.ChangeAuth(value);
                }
            }
        }

        /// <summary>
        /// チャットウィンドウ(なければChatレイヤーに開く)
        /// </summary>
        public ChatWindow Window
        {
            get
            {
                if (window == null)
                {
                    // The settings below are applied only at creation; later changes reach the
                    // window through Authorized and OnSceneLoaded.
                    window = Galvezo.UI.Controller.Instance.AddWindow<ChatWindow>(WindowType.ChatWindow, Layer.Chat, CreateType.DontDestroy);
                    if (window != null)
                    {
                        window.SetMode(model);
                        window.InAction = InAction;
                        if (!authorized)
                        {
                            window.ChangeAuth(false);
                        }
                        model.ChangeCurrentRoom(model.CurrentRoomAddress);
                    }
                }
                return window;
            }
        }

        private static bool InAction
        {
            // True only while a scene named "Action" is loaded.
            get { return SceneManager.GetSceneByName("Action").isLoaded; }
        }

        private void OnEnable()
        {
            // ChatOperator's events are static; unsubscribing in OnDisable keeps them from holding
            // on to a disabled controller.
            ChatOperator.onReceiveMessage += OnReceiveMessage;
            ChatOperator.onReceiveGroupInvite += OnReceiveGroupInvite;
            ChatOperator.onKick += OnKick;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnDisable()
        {
            ChatOperator.onReceiveMessage -= OnReceiveMessage;
            ChatOperator.onReceiveGroupInvite -= OnReceiveGroupInvite;
            ChatOperator.onKick -= OnKick;
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        private void Update()
        {
            // 受信イベントはメインスレッドで処理する
            ChatOperator.Update();
        }

        /// <summary>
        /// ログイン時: 所属グループと通知設定を取得してチャットサーバーへ接続する
        /// </summary>
        public IObservable<Unit> Connect(string playerId, IReadOnlyReactiveProperty<string> playerName, string address, string serviceName, string userName, string password)
        {
            this.playerId = playerId;
            this.playerName = playerName;
            // Order matters: groups and notification settings must be in the model before
            // ChatOperator.Connect reads model.RoomAddresses.
            return new GetChatGroupsRequest().Send()
                .ContinueWith(res =>
                {
                    model.SetGroups(res.response.ChatGroups);
                    return new GetChatNotificationSettingsRequest().Send();
                })
                .ContinueWith(res =>
                {
                    model.SetNotifications(res.response.ChatNotificationSettings);
                    return ChatOperator.Connect(address, userName, serviceName, password, model.RoomAddresses);
                })
                .Do(_ =>
                {
                    // Set only after a successful connect, so Reconnect does nothing for a session
                    // that never connected; kicked groups are fetched once at this point.
                    connected = true;
                    ReceiveKickedGroups();
                });
        }

        /// <summary>
        /// シーン開始時: 切れていたら繋ぎ直す
        /// </summary>
        public IObservable<Unit> Reconnect()
        {
            if (!connected)
            {
                return Observable.ReturnUnit();
            }
            return ChatOperator.Reconnect(model.RoomAddresses);
        }

        /// <summary>
        /// チャットから開いたダイアログとログをすべて閉じる(クエスト終了時)
        /// </summary>
        public void CloseAllChatWindows()
        {
            // Stays true until the next scene load clears it in OnSceneLoaded.
            InResult = true;
            var ui = Galvezo.UI.Controller.Instance;
            var windows = ui.GetCanvasChildren(Layer.FrontBack)
                .Where(x => x is ChatDialogWindowBase || x is StampWindow)
                .ToList();
            windows.ForEach(x => x.CloseWindow());
            if (window != null)
            {
                window.Footer.CloseLogWindow();
            }

            // 終わったクエストの同行募集を取り下げる
            recruits.ForEach(x => Send(x.Key, string.Format("{{\"category\":\"{0}\",\"stageInstanceId\":{1}}}", MessageCategory.RecruitQuestCancel, x.Value)));
            // Each recruit was cancelled above; for example, stage 42 sends
            // {"category":"<category>","stageInstanceId":42}, since doubled braces in the format
            // are literal. The list is then emptied so nothing is cancelled twice.
            recruits.Clear();
        }

        /// <summary>
        /// 発言を送る
        /// </summary>
        public void SendChatMessage(string address, string text)
        {
            // Null or empty text is ignored without sending.
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            Send(address, MessageSelializer.ToJson(MessageCategory.Message, playerId, PlayerName, OwnMasterId ?? string.Empty, text));
        }

        /// <summary>
        /// スタンプを送る(同行募集スタンプならクエストの募集を送る)
        /// </summary>
        public void SendStamp(string address, IconID stamp)
        {
            // The accompany stamp is never sent as a stamp; it becomes a recruitment message
            // instead.
            if (AccompanyStamp.Equals(stamp))
            {
                SendRecruitQuest(address);
                return;
            }
            Send(address, MessageSelializer.ToJson(MessageCategory.Stamp, playerId, PlayerName, OwnMasterId ?? string.Empty, stamp.Value));
        }

        private string PlayerName
        {
            // Falls back to an empty string when no name source is set or its value is null.
            get { return playerName != null ? playerName.Value ?? string.Empty : string.Empty; }
        }

        private void Send(string address, string json)
        {
            // Sends are dropped silently when offline or when the address is empty, so callers get
            // no error.
            if (!ChatOperator.IsConnected() || string.IsNullOrEmpty(address))
            {
                return;
            }
            ChatOperator.SendMessage(address, json);
        }

        /// <summary>
        /// 今いるステージへの同行を募集する
        /// ステージはエリアチャット(stage...)のアドレスから、クエストは選択中のクエストから取る
        /// </summary>
        private void SendRecruitQuest(string address)
        {
            var key = new QuestKey();
            // The first attached area group whose address starts with "stage" names the current
            // stage.
            var stage = model.AllAttachedGroup.FirstOrDefault(x => x.Type == RoomType.Area && x.Group.RoomAddress.StartsWith("stage"));
            if (!key.Fetch() || stage == null)
            {
                return;
            }
            int stageInstanceId;
            // The digits of the part before '@' are joined: "stage_0042" gives "0042", that is 42.
            // With no digits the parse fails and nothing is sent.
            var digits = new string(stage.Group.RoomAddress.Split('@')[0].Where(char.IsDigit).ToArray());
            if (!int.TryParse(digits, out stageInstanceId))
            {
                return;
            }
            var body = new RecruitQuestBody
            {
                speakerId = playerId,
                speakerName = PlayerName,
                speakerMasterId = OwnMasterId ?? string.Empty,
                questId = key.QuestId.Value,
                stageInstanceId = stageInstanceId,
                recruitMessage = string.Empty,
            };
            var json = JsonUtility.ToJson(body);
            // JsonUtility output starts with '{'. Dropping it and prefixing {"category":"...",
            // makes category the first field of the same object, so {"a":1} becomes
            // {"category":"X","a":1}.
            Send(address, string.Format("{{\"category\":\"{0}\",{1}", MessageCategory.RecruitQuest, json.Substring(1)));
            // Remembered only after sending, so CloseAllChatWindows can withdraw it.
            recruits.Add(new KeyValuePair<string, int>(address, stageInstanceId));
        }

        private void OnReceiveMessage(bool isOwn, string from, Sharp.Xmpp.Im.Message xmppMessage)
        {
            string deleteMessageId;
            var message = MessageSelializer.FromJson(xmppMessage.Id, isOwn, xmppMessage.Timestamp, xmppMessage.Body, out deleteMessageId);
            // A deletion notice carries no message: it removes that message from the model and any
            // open window, and processing stops there.
            if (!string.IsNullOrEmpty(deleteMessageId))
            {
                model.RemoveMessage(deleteMessageId);
                if (window != null)
                {
                    window.RemoveMessage(deleteMessageId);
                }
                return;
            }
            if (!message.HasValue)
            {
                return;
            }

            var msg = message.Value;
            // Every parsed message goes to the model; only area rooms go further.
            model.AddMessage(from, msg);

            // エリアチャットはキャラクターの頭上にも出す
            var info = model.Find(from);
            if (info == null || info.Type != RoomType.Area)
            {
                return;
            }
            switch (msg.Category)
            {
                case MessageCategory.Message:
                    // Own messages skip the word filter; others get an observable from the filter
                    // for their body.
                    var filter = msg.IsOwn
                        ? Locator.Instance.WordsFilter.CreateNonFilterObservable()
                        : Locator.Instance.WordsFilter.CreateFilterObservable(msg.body.message.body);
                    onRecvMessage(new PlayerID(msg.body.message.speakerId), msg.body.message.body, filter);
                    break;
                case MessageCategory.Stamp:
                    onRecvStamp(new PlayerID(msg.body.message.speakerId), new IconID(msg.body.message.body));
                    break;
            }
        }

        private void OnReceiveGroupInvite(string room)
        {
            // Only the part before '/' is kept, so "room/resource" yields "room".
            var address = room.Split('/')[0];
            // Area rooms are only set on the model; no request is needed.
            if (ChatModel.IsAreaAddress(address))
            {
                model.SetArea(address);
                return;
            }

            // グループに招待された: 所属グループを取り直す
            Requester.Send(new GetChatGroupsRequest(), res =>
            {
                // Matched case-insensitively; the full list is stored first, then the invited
                // group is added.
                var group = res.response.ChatGroups.FirstOrDefault(x => string.Equals(x.RoomAddress, address, StringComparison.OrdinalIgnoreCase));
                model.SetGroups(res.response.ChatGroups);
                if (group != null)
                {
                    model.AddGroup(group, true);
                }
            }, OnError);
        }

        private void OnKick()
        {
            ReceiveKickedGroups();
        }

        /// <summary>
        /// キックされたグループを受け取り、既読にする
        /// </summary>
        private void ReceiveKickedGroups()
        {
            Requester.Send(new GetKickedOutChatGroupRequest(), res =>
            {
                var kicked = res.response.KickedOutChatGroups;
                // Nothing to do when the server returns no kicked groups.
                if (kicked == null || kicked.Count == 0)
                {
                    return;
                }
                model.AddKicked(kicked);
                // Groups without an Id are skipped when marking them read.
                Requester.Send(new ReadLeftChatGroupRequest { ChatGroupIds = kicked.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList() }, _ => { }, OnError);
            }, OnError);
        }

        private void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode mode)
        {
            // Any scene load ends the result state and refreshes whether the Action scene is
            // present.
            InResult = false;
            if (window != null)
            {
                window.InAction = InAction;
            }
        }

        private void OnError(RpcErrorException e)
        {
            // A null exception means a failure that did not come from the server, since Requester
            // passes null then, so a fixed text is logged.
            Debug.LogError(e != null ? e.Response.Content.Code : "chat request failed");
        }
    }
}
