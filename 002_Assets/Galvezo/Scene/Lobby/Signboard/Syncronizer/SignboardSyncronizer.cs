/*
 * Keeps at most five invitation signboards on show in the lobby and rotates the rest through a
 * queue. SetPlayers builds the queue from signboards received earlier, dropping those for quests
 * the local player has not released and those whose host is not in the players map, shows the
 * first five, and starts a three-minute rotation timer. Each server event updates three things
 * together: the shown entries in signboardInformations, their views in signboards, and the waiting
 * entries in signboardQueue. The quest detail window is closed when the signboard it shows leaves
 * the board. Clicking a signboard opens the detail window, and departing from that window sends an
 * enter request and invokes the go-to-quest callback.
 */
#pragma warning disable
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using SolteRex;
using SolteRex.Lobby;
using UniRx;
using Galvezo.Models;
using Galvezo.Network.LobbyServer;
using Galvezo.Scene.Lobby.Character;
using Galvezo.Scene.Lobby.Signboard;
using Galvezo.UI.QuestSelect;
using Galvezo.Utility;

namespace Galvezo.Scene.Lobby.Signboard.Syncronizer
{
    using Action = System.Action;

    /// <summary>
    /// 看板管理用クラス
    /// </summary>
    public class SignboardSyncronizer : ISignboardSyncronizer, IDisposable
    {
        //看板最大表示数
        private const int signboardMaxCount = 5;
        //3分ごとに看板出し入れの差し替えを行う
        private static readonly TimeSpan updateInterval = TimeSpan.FromMinutes(3f);
        /// <summary>
        /// Builds the signboard view objects; each view is given a click callback that leads back
        /// into OnClickSignboard.
        /// </summary>
        private SignboardGenerator generator;
        /// <summary>
        /// Invoked by GotoQuest with the quest, the stage instance id, the private flag, and true
        /// as its last argument.
        /// </summary>
        private Action<QuestID, int?, bool, bool> onGotoQuest;
        private Action onFailedGotoQuest;
        /// <summary>
        /// Holds the signboards that are not on show; it is null until SetPlayers runs, so no event
        /// handler may be called before then.
        /// </summary>
        private SignboardQueue signboardQueue;
        /// <summary>
        /// Shown data entries; every path that adds to this list keeps it at five or fewer.
        /// </summary>
        private List<InvitationSignboardInformation> signboardInformations = new List<InvitationSignboardInformation>();
        /// <summary>
        /// Views of the shown entries, keyed by signboard id; it can hold fewer entries than
        /// signboardInformations when a host is missing from players, and SortInvitationSignboard
        /// replaces it with a new dictionary.
        /// </summary>
        private Dictionary<InvitationSignboardID, InvitationSignboard> signboards = new Dictionary<InvitationSignboardID, InvitationSignboard>();
        /// <summary>
        /// Holds the rotation timer and the LoadMessage subscriptions started by clicks.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();

        // 看板を変更するために参照しているデータ
        private Player myPlayer;
        /// <summary>
        /// The caller's dictionary, shared by reference; hosts that are missing from it are skipped
        /// wherever a view would be built.
        /// </summary>
        private Dictionary<PlayerID, Player> players;
        /// <summary>
        /// Created on the first click and then reused for later clicks.
        /// </summary>
        private QuestDetailWindow questDetailWindow;
        /// <summary>
        /// The signboard last clicked; it is used to close or update the detail window when that
        /// signboard changes, and nothing here clears it.
        /// </summary>
        InvitationSignboardID selectedSignboardID;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SignboardSyncronizer(SignboardGenerator generator, Action<QuestID, int?, bool, bool> onGotoQuest, Action onFailedGotoQuest)
        {
            this.generator = generator;
            this.onGotoQuest = onGotoQuest;
            this.onFailedGotoQuest = onFailedGotoQuest;
        }



        /// <summary>
        /// リソース解放
        /// </summary>
        public void Dispose()
        {
            if (disposable != null && !disposable.IsDisposed)
            {
                // Stops the rotation timer and any pending LoadMessage subscriptions; signboard
                // GameObjects are not destroyed here.
                disposable.Dispose();
            }
        }

        /// <summary>
        /// プレイヤーセット
        /// </summary>
        public void SetPlayers(Player myPlayer, Dictionary<PlayerID, Player> players, List<SolteRex.Lobby.InvitationSignboard> earlierSignboards)
        {
            this.myPlayer = myPlayer;
            this.players = players;

            // myPlayer must be assigned first because GenerateInvitationSignboardInformation reads
            // its transform.
            signboardQueue = new SignboardQueue(
                earlierSignboards.Where(x =>
                {
                    var quest = Singleton<Locator>.Instance.Quest.GetOrDefault(x.questID);
                    return Galvezo.Models.Player.Player.Instance.QuestProgress.IsRelease(quest.questId);
                }).Select(x =>
                {
                    Player player = null;
                    if (players.TryGetValue(x.playerID, out player))
                    {
                        return GenerateInvitationSignboardInformation(player, x);
                    }
                    return null;
                }).Where(x => x != null).ToList());

            if (signboardQueue.Count > 0)
            {
                Player player = null;
                // Takes min(count, 5): with 8 queued, 5 are shown and 3 stay queued; with 2
                // queued, both are shown.
                var length = signboardQueue.Count <= signboardMaxCount ? signboardQueue.Count : signboardMaxCount;
                signboardInformations = signboardQueue.DequeueRange(length).ToList();
                for (int i = 0; i < signboardInformations.Count; i++)
                {
                    // An entry whose host has since left players stays in the list without a view.
                    if (players.TryGetValue(signboardInformations[i].HostPlayerID, out player))
                    {
                        signboards.Add(signboardInformations[i].SignboardID, GenerateInvitationSignboard(player, signboardInformations[i]));
                    }
                }
                SortInvitationSignboard();
            }

            // Every three minutes UpdateSignboardQueue swaps the shown set with queued entries.
            Observable.Interval(updateInterval).Subscribe(x => UpdateSignboardQueue()).AddTo(disposable);
        }

        /// <summary>
        /// サーバから看板情報が送られてきたときのイベント
        /// </summary>
        public void OnRecvInvitationSignboards(InvitationSignboards param)
        {
        }

        /// <summary>
        /// サーバから看板追加情報を受け取ったときのイベント
        /// </summary>
        public void OnRecvSyncInvitationSignboard(SyncInvitationSignboard message)
        {
            // Signboards for quests the local player has not released are dropped before any other
            // step.
            var masterSetting = Singleton<Locator>.Instance.Quest.GetOrDefault(message.signboard.questID);
            if (!Galvezo.Models.Player.Player.Instance.QuestProgress.IsRelease(masterSetting.questId))
            {
                // 未解禁クエストの看板は存在しない
                return;
            }

            Player player = null;
            // If the host is unknown, the message is ignored entirely and nothing is queued.
            if (players.TryGetValue(message.signboard.playerID, out player))
            {
                // While there is room on the board, a new signboard is shown at once and the queue
                // is left untouched.
                if (signboardInformations.Count < signboardMaxCount) //看板が5つ未満出ているとき
                {
                    InvitationSignboardInformation information = GenerateInvitationSignboardInformation(player, message.signboard);
                    signboardInformations.Add(information);
                    signboards.Add(information.SignboardID, GenerateInvitationSignboard(player, information));
                    SortInvitationSignboard();
                }
                else
                {
                    // When the board is full, the new signboard waits in the queue and may replace
                    // a filled or closed shown entry below.
                    signboardQueue.Enqueue(GenerateInvitationSignboardInformation(player, message.signboard));

                    // 満員か募集終了の看板を消して
                    // キューから看板を補充する
                    InvitationSignboardInformation removeTargetInformation = signboardInformations
                        .LastOrDefault(x => x.Filled || !x.IsJoinable);
                        // 満員・募集終了の看板がなければ無視
                        if (removeTargetInformation != null)
                        {
                            // The chosen entry is the last filled or non-joinable one in list
                            // order; it is removed from both the list and the views.
                            removeTargetInformation.Dispose();
                            signboardInformations.Remove(removeTargetInformation);
                            signboards.Remove(removeTargetInformation.SignboardID);

                            // The queue cannot be empty here because an entry was just enqueued;
                            // if that entry was the only one waiting, it is the one shown.
                            InvitationSignboardInformation newInformation = signboardQueue.Dequeue();
                            Player newPlayer = null;
                            // If the dequeued host is missing, no replacement is shown and the
                            // board shrinks by one.
                            if (players.TryGetValue(newInformation.HostPlayerID, out newPlayer))
                            {
                                signboardInformations.Add(newInformation);
                                signboards.Add(newInformation.SignboardID, GenerateInvitationSignboard(newPlayer, newInformation));
                                SortInvitationSignboard();
                            }
                            // 消した看板をキューの後ろに回す
                            signboardQueue.Enqueue(removeTargetInformation);
                        }
                        // Closes the detail window if its signboard is no longer among the views.
                        if (questDetailWindow != null
        && selectedSignboardID != null && !signboards.ContainsKey(selectedSignboardID))
                        {
                           questDetailWindow.CloseWindow();
                        }
                   
                }
            }
        }

        /// <summary>
        /// サーバから終了クエスト情報を受け取ったときのイベント
        /// </summary>
        public void OnRecvFinishingQuest(FinishingQuest message)
        {
            InvitationSignboardInformation findInformation = signboardInformations.Find(x => x.SignboardID == message.signboardID);
            if (findInformation != null)
            {
                // A finished quest's entry is disposed and dropped for good; unlike the full and
                // unjoinable paths, it is not requeued.
                findInformation.Dispose();
                signboards.Remove(findInformation.SignboardID);
                signboardInformations.Remove(findInformation);
                // Fills the freed slot from the front of the queue when anything is waiting.
                if (signboardQueue.Count > 0)
                {
                    InvitationSignboardInformation information = signboardQueue.Dequeue();
                    Player player = null;
                    if (players.TryGetValue(information.HostPlayerID, out player))
                    {
                        signboardInformations.Add(information);
                        signboards.Add(information.SignboardID, GenerateInvitationSignboard(player, information));
                        SortInvitationSignboard();
                    }
                }
                
                // The window is closed only when it belongs to the finished signboard.
                if (questDetailWindow != null && selectedSignboardID == message.signboardID)
                {
                    // 開いている詳細を閉じる
                    questDetailWindow.CloseWindow();
                }
            }
            else
            {
                // 看板表示中ではなかったらキューから削除
                findInformation = signboardQueue.Find(x => x.SignboardID == message.signboardID);
                if (findInformation != null)
                {
                    // A finished signboard that was waiting is removed from the queue; an unknown
                    // id is ignored.
                    signboardQueue.Remove(findInformation);
                }
            }
        }

        /// <summary>
        /// サーバから参加人数変更情報が送られてきたときのイベント
        /// </summary>
        public void OnRecvChangeNumberOfParcitipants(ChangeNumberOfParticipants message)
        {
            InvitationSignboardInformation findInformation = signboardInformations.Find(x => x.SignboardID == message.signboardID);
            if (findInformation != null)
            {
                //看板表示中の看板の人数が変更された場合
                findInformation.MemberCount = message.numberOfParticipants;
                // Refreshes the view so it shows the new member count.
                if (signboards.ContainsKey(findInformation.SignboardID))
                {
                    signboards[findInformation.SignboardID].UpdateContentState();
                }
                // A full entry is swapped out only when something is waiting; for example, with
                // queue [A, B] and a full shown X, A is shown and X joins the queue after B. With
                // an empty queue, X stays on the board as full.
                if (findInformation.Filled && signboardQueue.Count > 0)
                {
                    //満員になった場合
                    findInformation.Dispose();
                    signboardInformations.Remove(findInformation);
                    signboards.Remove(findInformation.SignboardID);
                    InvitationSignboardInformation information = signboardQueue.Dequeue();
                    Player player = null;
                    if (players.TryGetValue(information.HostPlayerID, out player))
                    {
                        signboardInformations.Add(information);
                        signboards.Add(information.SignboardID, GenerateInvitationSignboard(player, information));
                        SortInvitationSignboard();
                    }
                    // The full entry goes back into the queue, so it can return through a later
                    // rotation or refill.
                    signboardQueue.Enqueue(findInformation);
                }

                if (selectedSignboardID == message.signboardID && questDetailWindow != null)
                {
                    // The join button is enabled only when the signboard is neither full nor
                    // closed.
                    questDetailWindow.ChangeButtonState(!findInformation.Filled && findInformation.IsJoinable, string.Empty);
                }
            }
            else
            {
                findInformation = signboardQueue.Find(x => x.SignboardID == message.signboardID);
                if (findInformation != null)
                {
                    // Keeps the count of a waiting entry current, so it is correct when the entry
                    // is shown.
                    findInformation.MemberCount = message.numberOfParticipants;
                }
            }
        }

        /// <summary>
        /// サーバから看板するクエストのステータス変更情報が送られてきたときのイベント
        /// </summary>
        public void OnRecvUnjoinableQuest(UnjoinableQuest message)
        {
            InvitationSignboardInformation findInformation = signboardInformations.Find(x => x.SignboardID == message.signboardID);

            if (findInformation != null)
            {
                //看板表示中の看板のステータスが変更された場合
                findInformation.IsJoinable = false;
                if (signboards.ContainsKey(findInformation.SignboardID))
                {
                    // The view is refreshed and then removed: unlike the participant path, an
                    // unjoinable entry leaves the board even when the queue is empty.
                    signboards[findInformation.SignboardID].UpdateContentState();
                }

                //看板非表示処理
                findInformation.Dispose();
                signboardInformations.Remove(findInformation);
                signboards.Remove(findInformation.SignboardID);
                if (signboardQueue.Count > 0)
                {
                    InvitationSignboardInformation information = signboardQueue.Dequeue();
                    Player player = null;
                    if (players.TryGetValue(information.HostPlayerID, out player))
                    {
                        signboardInformations.Add(information);
                        signboards.Add(information.SignboardID, GenerateInvitationSignboard(player, information));
                        SortInvitationSignboard();
                    }
                }
                // Requeued even when no replacement was available, so it can come back at the next
                // rotation.
                signboardQueue.Enqueue(findInformation);

                if (selectedSignboardID == message.signboardID && questDetailWindow != null)
                {
                    // IsJoinable was just set to false, so this call disables the button.
                    questDetailWindow.ChangeButtonState(!findInformation.Filled && findInformation.IsJoinable, string.Empty);
                }
            }
            else
            {
                findInformation = signboardQueue.Find(x => x.SignboardID == message.signboardID);
                if (findInformation != null)
                {
                    // Marks a waiting entry as closed, so the button state and replacement checks
                    // see it once it is shown.
                    findInformation.IsJoinable = false;
                }
            }
        }

        /// <summary>
        /// 看板キュー更新
        /// </summary>
        private void UpdateSignboardQueue()
        {
            // Rotation runs only when something is waiting; with an empty queue the board is left
            // as it is.
            if (signboardQueue.Count != 0)
            {
                // All shown entries go into the queue and up to five come back out; for example, 5
                // shown and 2 queued give 7 queued, then 5 shown and 2 left.
                signboardQueue.AddRange(signboardInformations);
                signboardInformations.Clear();
                var length = signboardQueue.Count <= signboardMaxCount ? signboardQueue.Count : signboardMaxCount;
                signboardInformations.AddRange(signboardQueue.DequeueRange(length));

                // 表示を更新する
                foreach (var s in signboards)
                {
                    // Every old view is destroyed and a new one is built for each new entry; views
                    // that are null or already destroyed are skipped.
                    if (s.Value != null && s.Value.gameObject != null)
                    {
                        GameObject.Destroy(s.Value.gameObject);
                    }
                }
                signboards.Clear();

                Player player = null;
                foreach (var information in signboardInformations)
                {
                    if (players.TryGetValue(information.HostPlayerID, out player))
                    {
                        signboards.Add(information.SignboardID, GenerateInvitationSignboard(player, information));
                    }
                }

                // 差し替え後の看板を表示位置でソートし直す
                SortInvitationSignboard();

                // 今回看板が更新されたことによって
                // 詳細ウインドウを表示している看板が消えた場合、詳細を閉じる
                if (questDetailWindow != null
                    && selectedSignboardID != null && !signboards.ContainsKey(selectedSignboardID))
                {
                    // Closes the detail window when rotation removed the signboard it was showing.
                    questDetailWindow.CloseWindow();
                }
            }
        }
        /// <summary>
        /// Rebuilds the views in ascending local z and calls SetAsFirstSibling on each in turn, so
        /// the largest z ends up first among its siblings. For example, z values 1, 3 and 2 are
        /// visited as 1, 2, 3, leaving the sibling order 3, 2, 1; entries with a null view or
        /// transform are dropped.
        /// </summary>
        private void SortInvitationSignboard()
        {
            signboards = signboards
                .Where(x => x.Value != null && x.Value.transform != null)
                .OrderBy(x => x.Value.transform.localPosition.z)
                .ToDictionary(x => x.Key, x => x.Value);
            foreach(var s in signboards.Values)
            {
                s.transform.SetAsFirstSibling();
            }
        }

        /// <summary>
        /// プレイヤー同士の距離を測る
        /// </summary>
        private float CalcDistanceBetweenPlayers(Transform myPlayer, Transform otherPlayer)
        {
            if (myPlayer != null && otherPlayer != null)
            {
                return (myPlayer.position - otherPlayer.position).magnitude;
            }
            else
            {
                // A missing transform gives the largest possible distance.
                return float.MaxValue;
            }
        }

        /// <summary>
        /// サーバから受け取った看板情報から看板管理用の情報クラスを作る
        /// </summary>
        private InvitationSignboardInformation GenerateInvitationSignboardInformation(Player player, SolteRex.Lobby.InvitationSignboard param)
        {

            // Both transforms are captured now, and the delegate measures the live distance
            // between them each time it runs; myPlayer and both Controllers must be set.
            var myPlayerTransform = myPlayer.Controller.transform;
            var otherPlayerTransform = player.Controller.transform;

            var quest = Singleton<Locator>.Instance.Quest.GetOrDefault(param.questID);
            return new InvitationSignboardInformation(param.playerID, param.signboardID, quest, param.numberOfParticipants, () => CalcDistanceBetweenPlayers(myPlayerTransform, otherPlayerTransform));
        }

        /// <summary>
        /// 看板生成
        /// </summary>
        private InvitationSignboard GenerateInvitationSignboard(Player player, InvitationSignboardInformation information)
        {
            // The click lambda captures this information object, so a click always refers to its
            // own entry.
            var signboard = generator.GenerateInvitation(player, information, (id, stageInstanceID, clicked) => OnClickSignboard(id, stageInstanceID, information, clicked));
            return signboard;
        }

        private void OnClickSignboard(QuestID questID, int? stageInstanceID, InvitationSignboardInformation information, InvitationSignboard signboard)
        {
            var setting = Singleton<Locator>.Instance.Quest.GetOrDefault(questID);
            // Clicks on an unknown quest are ignored.
            if (setting == null)
            {
                return;
            }

            var locator = Singleton<Locator>.Instance;

            // The detail window is set up only after the "QuestSelect" messages have loaded.
            locator.LoadMessage("QuestSelect")
                .Subscribe(_ =>
                {
					if (questDetailWindow == null)
                    {
                        questDetailWindow = QuestDetailWindow.Create(setting.type);
                    }
                    selectedSignboardID = information.SignboardID;
                    questDetailWindow.Setup(setting);
                    // The button state is read from the entry at click time; later events update
                    // it through selectedSignboardID.
                    questDetailWindow.ChangeButtonState(!information.Filled && information.IsJoinable, string.Empty);
                    questDetailWindow.OnDeparture += () =>
                    {
                        questDetailWindow.CloseWindow();
                        // Departure closes the window and enters the quest as a public signboard
                        // quest, with privateQuest set to false.
                        GotoQuest(questID, stageInstanceID, information.SignboardID, false);
                    };
                }).AddTo(disposable);
        }

        private void GotoQuest(QuestID questId, int? stageInstanceId, InvitationSignboardID signboardId, bool privateQuest)
        {
            // Rechecks the current state; if the signboard has already left the board, the full or
            // closed check is skipped and entry goes ahead.
            var information = this.signboardInformations.Find(x => x.SignboardID == signboardId);
            if (information != null)
            {
                // 満員か募集終了の場合失敗
                if (information.Filled || !information.IsJoinable)
                {
                    this.onFailedGotoQuest();
                    return;
                }
            }

            var masterSetting = Singleton<Locator>.Instance.Quest.GetOrDefault(questId);
            // This release check passes both chapter and quest id, while the filters above pass
            // only the quest id.
            if(!Galvezo.Models.Player.Player.Instance.QuestProgress.IsRelease(masterSetting.chapterId, masterSetting.questId))
            {
                // 未解禁クエストの場合は何もしない
                return;
            }

            var sender = Session.Instance.Sender;
            var packet = new SolteRex.Lobby.EnterQuestFromSignboard
            {
                signboardId = signboardId,
            };
            // The enter request is sent before the scene callback runs.
            sender.SendEnterQuestFromSignboard(packet);

            this.onGotoQuest.Invoke(questId, stageInstanceId, privateQuest, true);
        }

        /// <summary>
        /// 表示している看板をリストにして返す
        /// Information(データ部分)とsignboard(画面表示部分)に分けて返すのが面倒なので
        /// レベル表示を出すギミックでは画面表示部分だけ使う
        /// </summary>
        public List<InvitationSignboard> GetInvitationSignboardList()
        {
            // Returns only the views, in their sorted order.
            return signboards == null ? new List<InvitationSignboard>() : signboards.Select(i => i.Value).ToList();
        }
    }
}
