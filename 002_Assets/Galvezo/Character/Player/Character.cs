/*
 * Holds one deck character's runtime data, built from a synced status record: identity, HP status,
 * skills, cooldowns, move speed and change cooldown. It also holds a per-character state whose
 * collision layer and immune effect are bound to the controller's mover and model. UpdateStatus
 * replaces status, skills and cooldowns with new objects, so references taken earlier go stale.
 * WaitingRecovery starts a repeating timer that adds the stored recovery amount to HP while the
 * character is not down, and Dispose stops that timer; CharacterDeck calls both when characters
 * are switched.
 */
namespace Galvezo.Character.Player
{
    using SolteRex;
    using Galvezo.Character.Avatar;
    using Galvezo.Character.Status;
    using Galvezo.Utility;
    using System;
    using UniRx;

    public class Character
    {
        // 回復待機による体力増減の値
        private float waitingHpRecovery;
        // 回復待機Observable
        private IDisposable changeDisposable;

        public Character(CharacterInstanceId id, AbstractController controller, SolteRex.Action.CharacterStatus syncStatus)
        {
            this.MasterId = syncStatus.masterId;
            this.Id = id;
            this.LimitBreakLevel = (int)syncStatus.limitBreakLevel;

            // UpdateStatus runs before State exists; it reads and writes nothing in State, so this
            // order works.
            this.UpdateStatus(syncStatus);

            this.State = new CharacterState();
            this.State.CollisionLayer = new CollisionLayer(controller.Mover, CollisionLayers.PlayerOriginalLayerName, CollisionLayers.PlayerNonCollidedLayerName);
            this.State.ImmuneEffect.SetTarget(controller.Model);
        }

        public string MasterId { get; private set; }
        public CharacterInstanceId Id { get; private set; }
        public int LimitBreakLevel { get; private set; }
        public CharacterStatus Status { get; private set; }
        public CharacterState State { get; private set; }
        public CharacterSkill Skill { get; private set; }
        public CoolDownSet CoolDown { get; private set; }
        public float MoveSpeed { get; private set; }
        public float ChangeCoolTime { get; private set; }

        public void UpdateStatus(SolteRex.Action.CharacterStatus status)
        {
            // A new CharacterStatus is built on each call, so anything subscribed to the old Hp or
            // MaxHp stops seeing changes. MaxHp is assigned first because Hp's clamp reads
            // MaxHp.Value; with MaxHp still 0, a current HP of 500 would be stored as 0.
            this.Status = new CharacterStatus();
            this.Status.MaxHp.Value = status.maxHP.Value;
            this.Status.Hp.Value = status.currentHP.Value;

            this.Skill = new CharacterSkill(status.usableSkill);
            this.CoolDown = new CoolDownSet();
            this.waitingHpRecovery = status.waitingHpRecovery;
            this.MoveSpeed = status.defaultSpeed;
            this.ChangeCoolTime = status.changingCooldownTime;
        }

        // 回復時間が来たらHP回復するのを待つメソッド
        public void WaitingRecovery()
        {
            // Cancels any running recovery timer first, so repeated calls never stack two timers.
            Dispose();
            // A downed character gets no timer at all and needs another call later to start
            // recovering.
            if (State.IsDown.Value) return;
            // Repeat makes the timer fire once per interval indefinitely; the Where filter skips
            // ticks while down without ending the subscription.
            this.changeDisposable = Observable.Timer(Locator.Instance.General.BattleSetting.WaitingRecoveryInterval).Repeat()
                .Where(_ => !State.IsDown.Value)
                .Subscribe(_ =>
                {
                    // The float amount is truncated to int, so 12.9 adds 12; Hp's clamp against
                    // MaxHp bounds the sum.
                    this.Status.Hp.Value +=	(int)waitingHpRecovery;
                    // Once HP reaches MaxHp the timer disposes itself, and recovery stays off
                    // until WaitingRecovery is called again.
                    if (Status.Hp.Value >= Status.MaxHp.Value)
                        Dispose();
                });
        }

        public void Dispose()
        {
            // The null check lets Dispose run repeatedly; nulling the field marks that no timer is
            // running.
            if (changeDisposable != null)
            {
                changeDisposable.Dispose();
                changeDisposable = null;
            }
        }

        public void ChangeWaitingRecovery(float waitingRecovery)
        {
            // Changes only the amount; a running timer reads this field on every tick, so the new
            // value applies from the next tick.
            waitingHpRecovery = waitingRecovery;
        }
    }
}
