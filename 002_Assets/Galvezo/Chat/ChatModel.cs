using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Api;
using Galvezo.Network.Rpc;
using UnityEngine;

namespace Galvezo.Chat
{
    /// <summary>
    /// チャットの状態
    /// 所属ルーム(エリア・グループ)、現在のルーム、発言ログ、未読・招待・キックの通知
    /// グループ操作のAPI送信と、その結果の反映もここで行う
    /// </summary>
    public class ChatModel
    {
        /// <summary>
        /// 現在のルームが変わった(ルーム名, 発言ログ)
        /// </summary>
        public event Action<string, IEnumerable<Message>> onChangeCurrentRoom = (a, b) => { };

        /// <summary>
        /// 現在のルームに発言が追加された
        /// </summary>
        public event Action<Message> onAddScreen = a => { };

        /// <summary>
        /// 所属ルームの一覧、未読数などが変わった
        /// </summary>
        public event Action onUpdateAttachedGroup = () => { };

        private ChatGroupInformation area;

        private List<ChatGroupInformation> groups = new List<ChatGroupInformation>();

        /// <summary>
        /// 招待されてまだ開いていないルーム
        /// </summary>
        private HashSet<string> joinedRooms = new HashSet<string>();

        /// <summary>
        /// 募集が取り消されたステージ
        /// </summary>
        private HashSet<int> canceledStages = new HashSet<int>();

        /// <summary>
        /// 会話しているルームのアドレス
        /// </summary>
        public string CurrentRoomAddress { get; private set; }

        /// <summary>
        /// 会話しているルーム
        /// </summary>
        public ChatGroupInformation CurrentInformation
        {
            get { return Find(CurrentRoomAddress); }
        }

        /// <summary>
        /// 所属している全ルーム(エリアが先頭)
        /// </summary>
        public List<ChatGroupInformation> AllAttachedGroup
        {
            get
            {
                var list = new List<ChatGroupInformation>();
                if (area != null)
                {
                    list.Add(area);
                }
                list.AddRange(groups);
                return list;
            }
        }

        /// <summary>
        /// XMPPで入室するルームのアドレス
        /// </summary>
        public string[] RoomAddresses
        {
            get { return AllAttachedGroup.Select(x => x.Group.RoomAddress).ToArray(); }
        }

        /// <summary>
        /// キックされたグループ名(ルーム一覧で通知したら消す)
        /// </summary>
        public List<string> KickedList { get; private set; }

        /// <summary>
        /// 新しく参加したグループがある
        /// </summary>
        public bool JoinNotify
        {
            get { return joinedRooms.Any(); }
        }

        /// <summary>
        /// 通知するルームの未読数の合計
        /// </summary>
        public int UnreadNotifyCount
        {
            get { return AllAttachedGroup.Where(x => x.Notification).Sum(x => x.UnreadCount); }
        }

        public ChatModel()
        {
            KickedList = new List<string>();
        }

        /// <summary>
        /// エリアチャット(ロビー・ステージ)のアドレスか
        /// </summary>
        public static bool IsAreaAddress(string address)
        {
            return !string.IsNullOrEmpty(address) && (address.StartsWith("lobby") || address.StartsWith("stage"));
        }

        public ChatGroupInformation Find(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return null;
            }
            return AllAttachedGroup.FirstOrDefault(x => string.Equals(x.Group.RoomAddress, address, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 会話するルームを変える
        /// </summary>
        public void ChangeCurrentRoom(string address)
        {
            var info = Find(address);
            if (info == null)
            {
                return;
            }
            CurrentRoomAddress = info.Group.RoomAddress;
            info.UnreadCount = 0;
            joinedRooms.Remove(info.Group.RoomAddress);
            onChangeCurrentRoom(info.Group.Name, info.Messages);
        }

        /// <summary>
        /// 招待されたエリアチャットを設定する(前のエリアとは入れ替え)
        /// </summary>
        public void SetArea(string address)
        {
            if (area != null && area.Group.RoomAddress == address)
            {
                return;
            }
            // 新しいエリアに入ったらエリアチャットを会話先にする
            var notification = area == null || area.Notification;
            area = new ChatGroupInformation(new ChatGroup { Name = address.Split('@')[0], RoomAddress = address }, RoomType.Area);
            area.Notification = notification;
            ChangeCurrentRoom(address);
            onUpdateAttachedGroup();
        }

        /// <summary>
        /// サーバーから受け取った所属グループで一覧を作り直す(ログと未読は引き継ぐ)
        /// </summary>
        public void SetGroups(List<ChatGroup> chatGroups)
        {
            var old = groups;
            var currentName = CurrentInformation != null ? CurrentInformation.Group.Name : null;
            groups = new List<ChatGroupInformation>();
            foreach (var group in chatGroups ?? new List<ChatGroup>())
            {
                var info = old.FirstOrDefault(x => x.Group.Id == group.Id);
                if (info == null)
                {
                    info = new ChatGroupInformation(group, RoomType.Group);
                }
                info.Group = group;
                groups.Add(info);
            }
            joinedRooms.RemoveWhere(x => Find(x) == null);

            var current = CurrentInformation;
            if (current == null)
            {
                var first = AllAttachedGroup.FirstOrDefault();
                if (first != null)
                {
                    ChangeCurrentRoom(first.Group.RoomAddress);
                }
                else
                {
                    CurrentRoomAddress = null;
                    onChangeCurrentRoom(string.Empty, new Message[0]);
                }
            }
            else if (current.Group.Name != currentName)
            {
                onChangeCurrentRoom(current.Group.Name, current.Messages);
            }
            onUpdateAttachedGroup();
        }

        /// <summary>
        /// 1つのグループの情報を更新する
        /// </summary>
        public void UpdateGroup(ChatGroup group)
        {
            if (group == null)
            {
                return;
            }
            var list = groups.Select(x => x.Group).Where(x => x.Id != group.Id).ToList();
            list.Add(group);
            SetGroups(list);
        }

        /// <summary>
        /// グループに参加した(作成・参加・招待)
        /// </summary>
        public void AddGroup(ChatGroup group, bool notify)
        {
            UpdateGroup(group);
            if (notify && group.RoomAddress != CurrentRoomAddress)
            {
                joinedRooms.Add(group.RoomAddress);
                onUpdateAttachedGroup();
            }
        }

        /// <summary>
        /// 通知設定を反映する
        /// </summary>
        public void SetNotifications(List<ChatNotification> settings)
        {
            foreach (var setting in settings ?? new List<ChatNotification>())
            {
                var info = setting.ChatType == "area" ? area : groups.FirstOrDefault(x => x.Group.Id == setting.ChatId);
                if (info != null)
                {
                    info.Notification = setting.Notify;
                }
            }
            onUpdateAttachedGroup();
        }

        /// <summary>
        /// キックされたグループを一覧から外し、通知に積む
        /// </summary>
        public void AddKicked(List<ChatGroup> kickedGroups)
        {
            if (kickedGroups == null || kickedGroups.Count == 0)
            {
                return;
            }
            KickedList.AddRange(kickedGroups.Select(x => x.Name));
            SetGroups(groups.Select(x => x.Group).Where(x => !kickedGroups.Any(y => y.Id == x.Id)).ToList());
        }

        /// <summary>
        /// 受信した発言をルームのログに追加する
        /// </summary>
        public void AddMessage(string address, Message message)
        {
            var info = Find(address);
            if (info == null)
            {
                return;
            }

            if (message.Category == MessageCategory.RecruitQuestCancel)
            {
                canceledStages.Add(message.body.recruitQuestCancel.stageInstanceId);
                return;
            }

            if (info.Messages.Any(x => x.Id == message.Id))
            {
                return;
            }

            // 日付が変わったら日付の区切りを入れる
            var index = info.Messages.FindLastIndex(x => x.Timestamp <= message.Timestamp) + 1;
            var previous = info.Messages.Take(index).LastOrDefault(x => x.Category != MessageCategory.Date);
            var added = new List<Message>();
            if (index == 0 || previous.Timestamp.Date != message.Timestamp.Date)
            {
                var date = message.Timestamp.Date;
                var dateMessage = new Message("date" + date.Ticks, date, MessageCategory.Date);
                if (!info.Messages.Any(x => x.Id == dateMessage.Id))
                {
                    info.Messages.Insert(index++, dateMessage);
                    added.Add(dateMessage);
                }
            }
            info.Messages.Insert(index, message);
            added.Add(message);
            while (info.Messages.Count > ChatGroupInformation.MaxMessage)
            {
                info.Messages.RemoveAt(0);
            }

            if (info.Group.RoomAddress == CurrentRoomAddress)
            {
                added.ForEach(x => onAddScreen(x));
            }
            else if (!message.IsOwn)
            {
                info.UnreadCount++;
                onUpdateAttachedGroup();
            }
        }

        /// <summary>
        /// 削除された発言をログから消す
        /// </summary>
        public void RemoveMessage(string id)
        {
            AllAttachedGroup.ForEach(x => x.Messages.RemoveAll(y => y.Id == id));
        }

        /// <summary>
        /// 募集がまだ有効か(取り消されていないか)
        /// </summary>
        public bool EffectiveQuest(int stageInstanceId)
        {
            return !canceledStages.Contains(stageInstanceId);
        }

        public void SendCreateGroup(CreateChatGroupRequest request)
        {
            Requester.Send(request, res => OnJoinGroup(res.response.ChatGroup), OnError);
        }

        public void SendJoinRequest(JoinChatGroupRequest request)
        {
            Requester.Send(request, res => OnJoinGroup(res.response.ChatGroup), OnError);
        }

        public void SendLeaveRequest(LeaveChatGroupRequest request)
        {
            Requester.Send(request, res => SetGroups(res.response.ChatGroups), OnError);
        }

        public void SendDeleteGroup(DeleteChatGroupRequest request)
        {
            Requester.Send(request, res => SetGroups(res.response.ChatGroups), OnError);
        }

        public void SendKickRequest(KickUserFromChatGroupRequest request)
        {
            Requester.Send(request, res => { }, OnError);
        }

        public void SendChangeLeaderRequest(ChangeChatLeaderRequest request)
        {
            Requester.Send(request, res => UpdateGroup(res.response.ChatGroup), OnError);
        }

        public void SendChangeNameRequest(ChangeChatNameRequest request)
        {
            Requester.Send(request, res => UpdateGroup(res.response.ChatGroup), OnError);
        }

        public void SendChangeGroupCategoryRequest(ChangeChatGroupCategoryRequest request)
        {
            Requester.Send(request, res => UpdateGroup(res.response.ChatGroup), OnError);
        }

        public void SendChangePrivateSettingRequest(ChangeChatGroupPrivateSettingRequest request)
        {
            Requester.Send(request, res => UpdateGroup(res.response.ChatGroup), OnError);
        }

        public void SendChangeNotificationSettingRequest(ChangeChatNotificationSettingRequest request)
        {
            Requester.Send(request, res =>
            {
                SetNotifications(new List<ChatNotification> { request.ChatNotification });
            }, OnError);
        }

        /// <summary>
        /// 作成・参加したグループに入室して、会話先にする
        /// </summary>
        private void OnJoinGroup(ChatGroup group)
        {
            if (group == null)
            {
                return;
            }
            UpdateGroup(group);
            if (ChatOperator.IsConnected())
            {
                ChatOperator.JoinRoom(new[] { group.RoomAddress });
            }
            ChangeCurrentRoom(group.RoomAddress);
        }

        private void OnError(RpcErrorException e)
        {
            Debug.LogError(e != null ? e.Response.Content.Code : "chat request failed");
        }
    }
}
