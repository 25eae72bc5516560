/*
 * Builds the world-space battle UI for players, enemies and far-off targets, and keeps it in step
 * with their reactive status values. Player panels follow HP through a nested subscription: each
 * emission of the player's CurrentNumber drops the earlier HP subscription held in the per-player
 * dictionary and subscribes to Hp again. Enemy overheads subscribe to HP, barrier and enhance
 * values, and each of those subscriptions is tied to the enemy controller's GameObject. Distant
 * stamps are registered with the stamp controller under the target's id and transform, then given
 * an icon, a name and a position.
 */
using Galvezo.Asset;
using Galvezo.Chat;
using Galvezo.Map;
using Galvezo.Models.Player;
using SolteRex;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Galvezo.Scene.Action.BattleUI
{
    public class ActionWorldSpaceUIGenerator : WorldSpaceUI
    {
        [SerializeField, Space]
        private PlayerAroundInformation playerInformationPrefab;
        [SerializeField]
        private Transform playerInformationRoot;

        [SerializeField, Space]
        private OverheadInformation enemyOverheadPrefab;
        [SerializeField]
        private Transform enemyInformationRoot;

        [SerializeField, Space]
        private OverheadInformation obstacleOverheadPrefab;
        [SerializeField]
        private Transform obstacleInformationRoot;

        [SerializeField, Space]
        private DistantEmojiStampController distantStampController;

        /// <summary>
        /// Holds the live HP subscription for each player. An entry is replaced whenever that
        /// player's CurrentNumber emits.
        /// </summary>
        private Dictionary<PlayerID, IDisposable> disposables = new Dictionary<PlayerID, IDisposable>();

        protected override void OnDestroy()
        {
            // These HP subscriptions are not tied to any GameObject, so they are released only
            // here; null entries are skipped by the null-conditional call.
            foreach (var disp in disposables.Values)
            {
                disp?.Dispose();
            }
            disposables.Clear();

            base.OnDestroy();
        }

        /// <summary>
        /// 自プレイヤー情報の生成を行う
        /// </summary>
        /// <param name="player"></param>
        public void GenerateOwnPlayerInformation(PlayerCharacter player)
        {
            var playerInfo = GeneratePlayerInformation(player);
            playerInfo.SetGaugeColor(true);
        }

        /// <summary>
        /// 他プレイヤー情報の生成を行う
        /// </summary>
        /// <param name="player"></param>
        /// <param name="pvpOpponent">PVP対戦相手なら真</param>
        public void GenerateOtherPlayerInformation(PlayerCharacter player, bool pvpOpponent)
        {
            var playerInfo = GeneratePlayerInformation(player);
            // Order matters here. SetTeamColor and SetGaugeColor both change the HP bar sprite,
            // and SetGaugeColor runs last, so its choice (sprite 1) is the one that stays.
            // SetTeamColor's lasting effect is the red or white name.
            playerInfo.SetTeamColor(pvpOpponent);
            playerInfo.SetGaugeColor(false);
        }

        private PlayerAroundInformation GeneratePlayerInformation(PlayerCharacter player)
        {
            var info = Generate<PlayerAroundInformation>(playerInformationPrefab, playerInformationRoot, player, Vector2.zero);
            info.SetPlayerName(player.PlayerName);
            // Names are hidden while the player is in the tutorial.
            info.SetEnabledPlayerName(!Player.Instance.IsTutorial);
            player.CurrentNumber.Subscribe(_ =>
            {
                // Disposing the earlier HP subscription first stops repeated emissions from
                // stacking several HP feeds that would all write to the same panel.
                if (disposables.ContainsKey(player.PlayerID))
                {
                    disposables[player.PlayerID]?.Dispose();
                    disposables[player.PlayerID] = null;
                }
                disposables[player.PlayerID] = player.Status.Hp.Subscribe(hp =>
                {
                    // MaxHp is read at each HP change rather than subscribed to. A change of
                    // maximum alone does not redraw the gauge until Hp next emits.
                    info.SetHp(player.Status.MaxHp.Value, hp);
                });
            }).AddTo(player.Controller.gameObject);
            return info;
        }

        public void GenerateEnemyOverhead(EnemyCharacter enemy, bool isAlly)
        {
            var overhead = Generate<OverheadInformation>(enemyOverheadPrefab, enemyInformationRoot, enemy, Vector2.up * 1.5f);
            enemy.Status.MaxHp.Subscribe(max => overhead.UpdateMaxHp(max)).AddTo(enemy.Controller.gameObject);
            enemy.Status.Hp.Subscribe(hp => overhead.UpdateCurrentHp(hp)).AddTo(enemy.Controller.gameObject);
            enemy.Status.Barrier.Enabled.Subscribe(enabled => overhead.SetBarrierGaugeEnabled(enabled)).AddTo(enemy.Controller.gameObject);
            enemy.Status.Barrier.MaxHp.Subscribe(max => overhead.UpdateBarrierMaxHp(max)).AddTo(enemy.Controller.gameObject);
            enemy.Status.Barrier.Hp.Subscribe(hp => overhead.UpdateBarrierCurrentHp(hp)).AddTo(enemy.Controller.gameObject);
            overhead.SetGaugeColor(isAlly);

            enemy.Status.Enhance.Enabled.Subscribe(enabled => overhead.SetEnhanceEnabled(enabled)).AddTo(enemy.Controller.gameObject);
            // MaxCount is read only when CurrentCount changes, so a change of MaxCount by itself
            // does not update the gauge.
            enemy.Status.Enhance.CurrentCount.Subscribe(index => overhead.UpdateEnhanceCurrentCount(index, enemy.Status.Enhance.MaxCount.Value)).AddTo(enemy.Controller.gameObject);
            enemy.Status.Enhance.FinishTime.Subscribe(time => overhead.SetEnhanceSetFinishTimeValue(time)).AddTo(enemy.Controller.gameObject);
            enemy.Status.Enhance.ElapsedTime.Subscribe(elapsed => overhead.UpdateEnhanceElapsedTimeValue(elapsed, enemy.Status.Enhance.FinishTime.Value)).AddTo(enemy.Controller.gameObject);
        }

        public void GenerateDistantPlayerStamp(PlayerCharacter player, IconID iconID)
        {
            // The stamp is keyed by PlayerID and follows the controller transform. Its position is
            // also set once from that transform's current position.
            var stamp = distantStampController.Register(player.PlayerID, player.Controller.transform);
            stamp.DisplayEmojiStamp(IconLoader.FindCacheIcon(IconType.PLAYER, iconID));
            stamp.DisplayPlayerName(player.PlayerName);
            stamp.ChangeTargetPosition(player.Controller.transform.position);
        }

        public void GenerateDistantObstacleStamp(ObstacleObject obstacle, IconID iconID, float remainTime)
        {
            var stamp = distantStampController.Register(obstacle.ID, obstacle.Obstacle.transform);
            stamp.SetDisplayRemainTime(remainTime);
            stamp.DisplayEmojiStamp(IconLoader.FindCacheIcon(IconType.OBSTACLE, iconID));
            // Obstacles have no name, so an empty name is passed. Only the obstacle stamp gets a
            // remaining display time.
            stamp.DisplayPlayerName(string.Empty);
            stamp.ChangeTargetPosition(obstacle.Obstacle.transform.position);
        }

        public void GenerateDistantEnemyStamp(EnemyCharacter character, IconID iconID)
        {
            var stamp = distantStampController.Register(character.InstanceID, character.Controller.transform);
            stamp.DisplayEmojiStamp(IconLoader.FindCacheIcon(IconType.OBSTACLE, iconID));
            stamp.DisplayPlayerName(string.Empty);
            stamp.ChangeTargetPosition(character.Controller.transform.position);
        }
    }
}
