// The host's part of Unity's scenes for the chat: the windows that the chat window and its dialogs open, held in the UI root's
// PrefabHolder beside the ChatWindow (the chat goes through every scene), with the named parts their code finds by path.
using System;
using System.Collections.Generic;
using Galvezo.Chat;
using Galvezo.UI;
using UnityEngine;

namespace Galvezo.Host
{
    public static partial class Scenes
    {
        /// <summary>Chat window prefabs of the UI root: WindowType to the Window class the code opens for it.</summary>
        public static readonly Dictionary<WindowType, Type> ChatWindows = new Dictionary<WindowType, Type>
        {
            { WindowType.StampWindow, typeof(StampWindow) },
            { WindowType.ChatRoomList, typeof(ChatRoomList) },
            { WindowType.ChatRoomCreate, typeof(ChatRoomCreate) },
            { WindowType.ChatRoomSearch, typeof(ChatRoomSearcher) },
            { WindowType.ChatRoomSetting, typeof(ChatRoomSetting) },
            { WindowType.ChatMemberAddList, typeof(ChatMemberAddList) },
            { WindowType.ChatMemberInformation, typeof(ChatMemberInformation) },
            { WindowType.MemberList, typeof(MemberList) },
            { WindowType.ChatNotification, typeof(ChatNotificationChanger) },
            { WindowType.ChatCommonConfirm, typeof(ChatCommonConfirm) },
            { WindowType.ChatCommonConfirmNegative, typeof(ChatCommonConfirm) },
            { WindowType.ChatNoticeDialog, typeof(ChatNoticeDialog) },
        };

        /// <summary>The chat windows in the UI root's holder, and their named parts: the stamp list's scrollbar, the room list's
        /// search and add buttons and its room item (a button with a config button and its two sprite states), the buttons
        /// ("button_departure", "button_cancel", "Panel/button_...") with their labels, the member lists' "Item" rows, and the
        /// room setting's buttons with the calls the prefab wires to them.</summary>
        static void BuildChat(PrefabHolder holder)
        {
            AddPrefabs(holder, ChatWindows);
            var stamps = Get<UnityEngine.UI.ScrollRect>(Prefab(holder, WindowType.StampWindow), "scrollRect");
            stamps.horizontalScrollbar = Part<UnityEngine.UI.Scrollbar>(stamps.transform, "Scrollbar Horizontal");

            var list = Prefab(holder, WindowType.ChatRoomList);
            Part<UnityEngine.UI.Button>(list.transform, "group_search");
            Part<UnityEngine.UI.Button>(list.transform, "button_add");
            var rooms = Get<UnityEngine.UI.ScrollRect>(list, "scrollView");
            rooms.verticalScrollbar = Part<UnityEngine.UI.Scrollbar>(rooms.transform, "Scrollbar Vertical");
            var room = Get<ChatRoomItem>(list, "roomItemPrefab");
            Set(room, "button", room.gameObject.AddComponent<UnityEngine.UI.Button>());
            Get<GameObject>(room, "configButton").AddComponent<Galvezo.UI.Button>();
            Set(room, "spriteStates", new List<UnityEngine.UI.SpriteState> { new UnityEngine.UI.SpriteState(), new UnityEngine.UI.SpriteState() });

            foreach (var type in new[] { WindowType.ChatRoomCreate, WindowType.ChatMemberAddList, WindowType.ChatCommonConfirm, WindowType.ChatCommonConfirmNegative })
                LabelledButton(Prefab(holder, type).transform, "button_departure");
            foreach (var type in new[] { WindowType.ChatCommonConfirm, WindowType.ChatCommonConfirmNegative })
                LabelledButton(Prefab(holder, type).transform, "button_cancel");
            var search = Prefab(holder, WindowType.ChatRoomSearch);
            Get<Galvezo.UI.Toggle>(search, "questTab").transform.SetParent(Placeholders.Path(search.transform, "Tabs/Quest"), false);
            Get<Galvezo.UI.Toggle>(search, "chatTab").transform.SetParent(Placeholders.Path(search.transform, "Tabs/Chat"), false);

            var setting = Prefab(holder, WindowType.ChatRoomSetting);
            var calls = new[]
            {
                new KeyValuePair<string, string>("button_member", "OnClickMemberList"),
                new KeyValuePair<string, string>("button_member_add", "OnClickMemberAdd"),
                new KeyValuePair<string, string>("button_info", "OnClickGroupSetting"),
                new KeyValuePair<string, string>("button_notification", "OnClickNotification"),
                new KeyValuePair<string, string>("button_leave", "OnClickLeaveButton"),
                new KeyValuePair<string, string>("button_delete", "OnClickDeleteGroup"),
            };
            foreach (var call in calls)
                Part<MultiFontSyncText>(Part<Galvezo.UI.Button>(setting.transform, "Panel/" + call.Key).transform, "label");
            var information = Prefab(holder, WindowType.ChatMemberInformation);
            foreach (var name in new[] { "button_info", "button_transfer", "button_kick" })
                Part<Galvezo.UI.Button>(information.transform, "Panel/" + name);

            var members = Get<UnityEngine.UI.ScrollRect>(Prefab(holder, WindowType.MemberList), "scrollView");
            Part<MemberListItem>(members.transform, "Item").gameObject.AddComponent<UnityEngine.UI.Button>();
            Part<ChatMemberAddItem>(Get<UnityEngine.UI.ScrollRect>(Prefab(holder, WindowType.ChatMemberAddList), "scrollView").content, "Item");

            Complete(holder, ChatWindows.Keys);
            // added to the prefab (an asset now, so it does not wake up): each clone's call wakes up with its window
            foreach (var call in calls) setting.transform.Find("Panel/" + call.Key).gameObject.AddComponent<OnClickCall>().method = call.Value;
        }

        /// <summary>A button at a path with the "label" its code captions.</summary>
        static void LabelledButton(Transform parent, string path)
        {
            Part<SyncText>(Part<UnityEngine.UI.Button>(parent, path).transform, "label");
        }
    }
}
