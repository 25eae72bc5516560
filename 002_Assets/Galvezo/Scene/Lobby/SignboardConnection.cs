/*
 * Routes lobby server signboard packets to a signboard syncronizer and shows an icon over each
 * player who is in a quest. SetNetworkSessionReceiver must run first: it installs an
 * EarlierSignboardSyncronizer as a placeholder and subscribes the handlers. SetPlayers later shows
 * icons for players recorded as questing in the meantime and replaces the placeholder with a
 * SignboardSyncronizer seeded from the placeholder's EarlierSignboards. Dispose releases the real
 * syncronizer and unsubscribes every handler that was added.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SolteRex;
using SolteRex.Lobby;
using UniRx;
using Galvezo.Models;
using Galvezo.Network.LobbyServer;
using Galvezo.Scene.Lobby.Character;
using Galvezo.Scene.Lobby.Signboard;
using Galvezo.Scene.Lobby.Signboard.Syncronizer;
using Galvezo.UI;
using Galvezo.Utility;

namespace Galvezo.Scene.Lobby
{
    /// <summary>
    /// ロビーの看板用の通信管理クラス
    /// </summary>
    public class SignboardConnection : IDisposable
    {
        private IReceiver receiver;
        private ISignboardSyncronizer syncronizer;
        /// <summary>
        /// Set only when the real syncronizer is created; the placeholder is not disposed here.
        /// </summary>
        private IDisposable disposable;
        private Controller sceneController;
        private LobbyWorldSpaceUIGenerator uiGenerator;
        private Player myPlayer;
        private Dictionary<PlayerID, Player> players;
        /// <summary>
        /// One icon per player; whether a key is present is what records that the player's icon is
        /// shown.
        /// </summary>
        private Dictionary<PlayerID, Image> questingIcons = new Dictionary<PlayerID, Image>();
        /// <summary>
        /// Players reported as questing before SetPlayers; they are replayed there, and the list is
        /// not cleared afterwards.
        /// </summary>
        private List<PlayerID> earlierQuestingPlayers = new List<PlayerID>();


        /// <summary>
        /// 看板コネクション
        /// </summary>
        public SignboardConnection(Controller sceneController, LobbyWorldSpaceUIGenerator uiGenerator)
        {
            this.sceneController = sceneController;
            this.uiGenerator = uiGenerator;
        }

        /// <summary>
        ///プレイヤー関係のデータ一式を受け取る
        /// </summary>
        public void SetPlayers(Player myPlayer, Dictionary<PlayerID, Player> players)
        {
            this.myPlayer = myPlayer;
            this.players = players;
            foreach (var playerId in earlierQuestingPlayers)
            {
                // Ids listed twice cause no second icon, because ActivateQuestingIcon returns when
                // an icon already exists.
                ActivateQuestingIcon(true, playerId);
            }

            //未初期化のSyncronizerを初期化する
            var earlierSignboardSyncronizer = syncronizer as EarlierSignboardSyncronizer;
            // Only the first call after SetNetworkSessionReceiver finds the placeholder; later
            // calls update icons only.
            if (earlierSignboardSyncronizer != null)
            {
                // StartQuest becomes the go-to-quest callback, and ShowFullMemberCaution runs when
                // the signboard is full or closed.
                var signboardSyncronizer = new SignboardSyncronizer(new SignboardGenerator(uiGenerator), sceneController.StartQuest, ShowFullMemberCaution);
                signboardSyncronizer.SetPlayers(myPlayer, players, earlierSignboardSyncronizer.EarlierSignboards);
                syncronizer = signboardSyncronizer;
                this.disposable = signboardSyncronizer;
            }
        }

        /// <summary>
        /// クエスト中アイコンを表示/非表示する
        /// </summary>
        private void ActivateQuestingIcon(bool active, PlayerID id)
        {
            // For example, a request to show a player who already has an icon does nothing, and so
            // does a request to hide a player without one, which also avoids a missing-key lookup
            // below.
            if (active == questingIcons.ContainsKey(id))
            {
                // 指定プレイヤーのアイコンが表示されているかどうか
                // が、指定のactiveと同じだったら何もしないで戻る
                return;
            }

            Player player = null;
            // A player missing from players leaves the icon state unchanged.
            if (players.TryGetValue(id, out player))
            {
                if (active)
                {
                    var image = uiGenerator.GenerateQuestingIcon(player);
                    questingIcons.Add(id, image);
                }
                else
                {
                    var image = questingIcons[id];
                    questingIcons.Remove(id);
                    // The image may already have been destroyed elsewhere, so it is checked before
                    // Destroy.
                    if (image != null && !image.IsDestroyed())
                    {
                        GameObject.Destroy(image.gameObject);
                    }
                }
            }
        }
        private void ShowFullMemberCaution()
        {
            // Shown when a departure is refused because the signboard is full or closed.
            SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ShowSimpleDialog(new MessageId("Msg_Common_5090"));
        }

        /// <summary>
        /// サーバからのパケットを受けるレシーバセット
        /// </summary>
        public void SetNetworkSessionReceiver(IReceiver receiver)
        {
            this.receiver = receiver;

            //参加人数が0から始まらない場合、signboardSyncronizerの初期化前に人数更新情報を受け取ることがある
            syncronizer = new EarlierSignboardSyncronizer();

            // The placeholder is installed before subscribing, so events that arrive early reach
            // it.
            this.receiver.OnRecvInvitationSignboards += this.OnRecvInvitationSignboards;
            this.receiver.OnRecvEarlierOtherCharacters += this.OnRecvEarlierOtherCharacters;
            this.receiver.OnRecvEnterQuest += this.OnRecvEnterQuest;
            this.receiver.OnRecvSyncInvitationSignboard += this.OnRecvSyncInvitationSignboard;
            this.receiver.OnRecvFinishingQuest += this.OnRecvFinishingQuest;
            this.receiver.OnRecvLeaveQuest += this.OnRecvLeaveQuest;
            this.receiver.OnRecvChangeNumberOfParticipants += this.OnRecvChangeNumberOfParcitipants;
            this.receiver.OnRecvUnjoinableQuest += this.OnRecvUnjoinableQuest;
        }

        /// <summary>
        /// リソース解放
        /// </summary>
        public void Dispose()
        {
            if (this.disposable != null)
            {
                this.disposable.Dispose();
                // Cleared so that a second Dispose skips it.
                this.disposable = null;
            }
            if (this.receiver != null)
            {
                // Unsubscribes the same handlers that SetNetworkSessionReceiver added.
                this.receiver.OnRecvInvitationSignboards -= this.OnRecvInvitationSignboards;
                this.receiver.OnRecvEarlierOtherCharacters -= this.OnRecvEarlierOtherCharacters;
                this.receiver.OnRecvEnterQuest -= this.OnRecvEnterQuest;
                this.receiver.OnRecvSyncInvitationSignboard -= this.OnRecvSyncInvitationSignboard;
                this.receiver.OnRecvFinishingQuest -= this.OnRecvFinishingQuest;
                this.receiver.OnRecvLeaveQuest -= this.OnRecvLeaveQuest;
                this.receiver.OnRecvChangeNumberOfParticipants -= this.OnRecvChangeNumberOfParcitipants;
                this.receiver.OnRecvUnjoinableQuest -= this.OnRecvUnjoinableQuest;
            }
        }



        private void OnRecvInvitationSignboards(InvitationSignboards param)
        {
            this.syncronizer.OnRecvInvitationSignboards(param);
        }

        private void OnRecvEarlierOtherCharacters(EarlierOtherCharacters param)
        {
            // 逆順で処理をするのは、クエストに遅く参加したプレイヤーに早く参加したプレイヤーが隠れるのを防ぐため
            foreach (var other in param.characters.Reverse())
            {
                // Only players who are currently in a stage are recorded for replay in SetPlayers.
                if (other.inStage)
                {
                    earlierQuestingPlayers.Add(other.playerID);
                }
            }
        }

        private void OnRecvEnterQuest(EnterQuest param)
        {
            if (myPlayer == null)
            {
                // Before SetPlayers there is no players map, so the id is recorded for replay
                // instead.
                earlierQuestingPlayers.Add(param.id);
            }
            else
            {
                ActivateQuestingIcon(true, param.id);
            }
        }

        private void OnRecvSyncInvitationSignboard(SyncInvitationSignboard param)
        {
            this.syncronizer.OnRecvSyncInvitationSignboard(param);
        }

        private void OnRecvFinishingQuest(FinishingQuest param)
        {
            this.syncronizer.OnRecvFinishingQuest(param);
        }

        private void OnRecvLeaveQuest(LeaveQuest param)
        {
            if (myPlayer == null)
            {
                // List.Remove drops only the first matching id, so an id recorded twice stays
                // listed once.
                earlierQuestingPlayers.Remove(param.id);
            }
            else
            {
                ActivateQuestingIcon(false, param.id);
            }
        }

        private void OnRecvChangeNumberOfParcitipants(ChangeNumberOfParticipants param)
        {
            syncronizer.OnRecvChangeNumberOfParcitipants(param);
        }

        private void OnRecvUnjoinableQuest(UnjoinableQuest param)
        {
            syncronizer.OnRecvUnjoinableQuest(param);
        }

        /// <summary>
        /// 表示している看板をリストにして返す
        /// Information(データ部分)とsignboard(画面表示部分)に分けて返すのが面倒なので
        /// レベル表示を出すギミックでは画面表示部分だけ使う
        /// </summary>
        public List<Galvezo.Scene.Lobby.Signboard.InvitationSignboard> GetInvitationSignboardList()
        {
            // The cast needs SetPlayers to have replaced the placeholder; before that it throws
            // InvalidCastException.
            return ((SignboardSyncronizer)this.syncronizer).GetInvitationSignboardList();
        }
    }
}
