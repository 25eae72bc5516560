/*
 * Moves a character's Mover in a straight line along its facing during a skill, covering a
 * configured distance over a configured duration. The constructor watches the shared time stream
 * until the scaled start time. StartToMove then adjusts the collision layer, may start per-tick
 * hit probing through DetectCollision, and subscribes UpdateToMove, which moves at constant speed
 * until the duration is used up. A detected hit or StopForStaying sets isCollided, which stops
 * further movement but leaves the timing running. Finish restores the layer, stops and re-angles
 * the Mover, disposes the subscriptions and unhooks the broadcaster and the pause and resume
 * events.
 */
using Galvezo.Character.Status;
using SolteRex;
using System;
using UnityEngine;
using UniRx;

using Galvezo.Scene.Action;
using Galvezo.Character.Moving;


namespace Galvezo.Battle.Skill
{
    /// <summary>
    ///     まっすぐ移動させる
    /// </summary>
    public class StraightMover : ICancelable, IResumable
    {
        protected Broadcaster SkillInstance;
        protected Mover Mover;
        protected CharacterState CharacterState;
        protected IdentificationFriendOrFoe InvokerIdentification;
        protected TimeSpan Shift;
        protected SkillStraightMovingSetting StraightMove;
        /// <summary>
        /// StartTime and DurationTime hold the setting values divided by the play speed, so they
        /// use the same time scale as the ticks of Updatable.
        /// </summary>
        protected TimeSpan StartTime;
        protected TimeSpan DurationTime;
        protected IObservable<TimeSpan> Updatable;
        protected float PlaySpeed;
        protected PlayerSkillType SkillType;
        protected CompositeDisposable StartDisposable;
        protected CompositeDisposable FinishDisposable;
        protected System.IDisposable StayingCheckDisposable;
        protected ServiceUpdatable.UpdatableEvents UpdatableEvents;      

        /// <summary>
        /// The last velocity sent to the Mover. DetectCollision uses its direction and length to
        /// aim and size the capsule cast, and it is set to zero once a collision has stopped the
        /// move.
        /// </summary>
        private Vector3 velocity = Vector3.zero;

        /// <summary>
        /// Seconds of movement already applied after StartTime, built up tick by tick in
        /// UpdateToMove.
        /// </summary>
        private float elapsedSeconds;
        /// <summary>
        /// Set once the Mover has been stopped by a hit or by StopForStaying; from then on
        /// UpdateToMove keeps counting time but no longer moves.
        /// </summary>
        private bool isCollided;

        public StraightMover(Broadcaster skillInstance, SkillCharacter character, SkillStraightMovingSetting straightMove, IObservable<TimeSpan> updatable, ServiceUpdatable.UpdatableEvents updatableEvents, float playSpeed, PlayerSkillType skillType)
        {
            SkillInstance = skillInstance;
            SkillInstance.Subscribe(this);
            Mover = character.Controller.Mover;
            CharacterState = character.State;
            InvokerIdentification = character.Identification;
            StraightMove = straightMove;
            // Example: a setting with start 1.0 and duration 0.5 at playSpeed 2 becomes a
            // StartTime of 0.5 s and a DurationTime of 0.25 s.
            StartTime = TimeSpan.FromSeconds(straightMove.StartTime / playSpeed);
            DurationTime = TimeSpan.FromSeconds(straightMove.DurationTime / playSpeed);
            Updatable = updatable;
            PlaySpeed = playSpeed;
            SkillType = skillType;
            Mover.StopWithSkill();

            UpdatableEvents = updatableEvents;
            // Pause and Resume are hooked here and removed again in Finish, so a finished mover no
            // longer reacts to hit stops.
            updatableEvents.OnPause += Pause;
            updatableEvents.OnResume += Resume;

            StartDisposable = new CompositeDisposable();
            // SkipWhile passes the first tick at or past StartTime and every tick after it.
            // StartToMove disposes this subscription on its first call, so it runs only once.
            Updatable
                .SkipWhile(span => span < StartTime)
                .Subscribe(span => StartToMove())
                .AddTo(StartDisposable);
        }

        //　機体停止状態で当たり判定に接触した時の処理
        private void ContactWithStaying(Collider collider) 
        {
           //直進移動を開始した自身のcolliderと接触したら終了する
            if(collider == Mover.GetComponent<Collider>())
            { 
                return;
            }            

            // Reached for any collider other than the Mover's own. StopForStaying passes null,
            // which differs from the Mover's Collider whenever the Mover has one.
            if (StayingCheckDisposable != null) 
            {
                StayingCheckDisposable.Dispose ();               
            }          
            Mover.StopWithSkill();
        }

        private void StartToMove()
        {
            if (StartDisposable != null)
            {
                StartDisposable.Dispose();
                StartDisposable = null;
            }

            CharacterState.IsStraightMoving.Value = true;

            // With Stop, the character goes onto its non-collided layer for the whole move and no
            // hit probing runs. With NonStop, the layer changes only when allies may be passed
            // through, and DetectCollision probes on every tick.
            if (StraightMove.ContactBehaviour == StraightMovingContactBehaviour.Stop)
            {
                CharacterState.CollisionLayer.SetNonCollidedLayer();
            }
            else if (StraightMove.ContactBehaviour == StraightMovingContactBehaviour.NonStop)
            {                
                if (StraightMove.IsAllyPenetration)
                {
                    CharacterState.CollisionLayer.SetNonCollidedLayer();
                }
                 //停止状態で当たり判定の接触をチェックし続ける
                 StayingCheckDisposable = Updatable.Subscribe(DetectCollision);
                 // This immediate probe runs before any tick has set a velocity, so the cast has
                 // zero length.
                 DetectCollision(new TimeSpan());//初回停止状態当たり判定                
            }

            // A zero or negative duration schedules no per-tick movement, which also avoids
            // dividing Distance by zero in UpdateToMove.
            if (StraightMove.DurationTime <= 0f)
                return;

            FinishDisposable = new CompositeDisposable();
            // The second argument is the completion handler, so Finish also runs when the time
            // stream completes.
            Updatable
                .Subscribe(UpdateToMove, Finish)
                .AddTo(FinishDisposable);
        }

        private void UpdateToMove(TimeSpan time)
        {
            if(Mover == null)
            {
                Finish();
                return;
            }
            
            // After each call, elapsedSeconds equals the time since StartTime, so this value is
            // the gap since the previous tick. Example with StartTime 0.5 s: ticks at 0.6 and 0.7
            // each give 0.1, and elapsed becomes 0.1 and then 0.2.
            var deltaTime = (float)time.TotalSeconds - (float)StartTime.TotalSeconds - elapsedSeconds;

            if (!isCollided)
            {
                // Speed is Distance divided by the scaled duration: a Distance of 6 over 0.25 s
                // gives 24 units per second along the Mover's forward.
                velocity = Mover.transform.forward.normalized * StraightMove.Distance / (float)DurationTime.TotalSeconds;
                Mover.Move(Mover.transform.forward.normalized, Mover.transform.eulerAngles.y, StraightMove.Distance / (float)DurationTime.TotalSeconds, true, false, false);
            }
            else
            {
                velocity = Vector3.zero;
            }          
            elapsedSeconds += deltaTime;

            // On the tick that crosses the duration, only the remainder is applied. With
            // DurationTime 0.25 s and elapsed going from 0.2 to 0.3, ApplyMoving receives 0.05 s
            // before Finish runs.
            if (elapsedSeconds >= (float)DurationTime.TotalSeconds)
            {
                Mover.ApplyMoving((float)DurationTime.TotalSeconds - (elapsedSeconds - deltaTime));
                Finish();
            }
        }

        //終了処理
        public void Finish()
        {                       
            // 移動を止める
            if (CharacterState != null)
            {
                CharacterState.IsStraightMoving.Value = false;

                // The layer is restored under exactly the conditions in which StartToMove changed
                // it, so this test must stay in step with StartToMove.
                if ((StraightMove.ContactBehaviour == StraightMovingContactBehaviour.NonStop && StraightMove.IsAllyPenetration)
                    ||StraightMove.ContactBehaviour == StraightMovingContactBehaviour.Stop)
                {
                    CharacterState.CollisionLayer.SetOriginalLayer();
                }
                
            }

            if (Mover != null)
            {
                Mover.Stop();
                // CorrectingAngle is added to the local Y angle after stopping: a facing of 90
                // with a correction of 15 ends at 105.
                Mover.ReangleImmediate(Mover.transform.localEulerAngles.y + StraightMove.CorrectingAngle);
            }

            if (StartDisposable != null)
            {
                StartDisposable.Dispose();
                StartDisposable = null;
            }

            if (FinishDisposable != null)
            {
                FinishDisposable.Dispose();
                FinishDisposable = null;
            }

            if (StayingCheckDisposable != null) 
            {
                StayingCheckDisposable.Dispose ();
            }

            // Balances the Subscribe in the constructor.
            SkillInstance.Unsubscribe(this);

            UpdatableEvents.OnPause -= Pause;
            UpdatableEvents.OnResume -= Resume;
        }

        public virtual void Cancel(SkillCancelReason reason)
        {
            // Cancels for the movement-skill finish reasons leave the straight move running. Died
            // ends it only for normal attacks, and every other reason ends it.
            switch (reason)
            {
                // 移動スキルの場合は終了しない
                case SkillCancelReason.MoveSkillDashFinish:
                case SkillCancelReason.MoveSkillFeverFinish:
                case SkillCancelReason.MoveSkillFinish:
                    break;
                case SkillCancelReason.Died:
                    if(SkillType == PlayerSkillType.NormalAttack)
                    {
                        Finish();
                    }
                    break;
                default:
                    Finish();
                    break;
            }
        }

        public void Resume()
        {
            Mover.Pause = false;
        }

        public void Pause(TimeSpan duration)
        {
            // Only sets Mover.Pause; the move continues when OnResume calls Resume.
            Mover.Pause = true;
        }

        public void StopForStaying(TimeSpan startTime,Vector3 position, SolteRex.Degree angle)
        {
            // Only a mover whose scaled StartTime equals startTime reacts. It ends the staying
            // check and stops, snaps to the given pose, and marks itself collided so that later
            // ticks do not move it.
            if (StartTime == startTime) //開始時間が同じだったら      
            {
                ContactWithStaying(null);//初回の当たり判定              
                Mover.RepositionImmediate(position);
                Mover.ReangleImmediate(angle.Value);
                isCollided = true;
            }
        }

        /// <summary>
        ///  Mover以外の当たり判定を検出する
        /// </summary>
        public void DetectCollision(TimeSpan time)
        {
            if(Mover == null)
            {
                return;
            }
            RaycastHit? firstCollision = null;

            // The capsule's top sphere centre sits Height minus Radius above the Mover's position,
            // and its bottom sphere centre sits Radius above it.
            var point1 = Mover.transform.position + Vector3.up * Mover.Height + Vector3.down * Mover.Radius;
            var point2 = Mover.transform.position + Vector3.up * Mover.Radius;

            // The cast length is one frame's travel at the target frame rate: 24 units per second
            // at 60 fps probes 0.4 units ahead.
            foreach (var hit in Physics.CapsuleCastAll(point1, point2, Mover.Radius, velocity.normalized, velocity.magnitude / Application.targetFrameRate))
            {
                if (hit.collider.gameObject == Mover.gameObject)
                {
                    continue;
                }

                if (hit.collider.gameObject.layer == LayerMask.NameToLayer(Mover.groundMask))
                {
                    continue;
                }

                // 自分のレイヤーと当たらないレイヤーだったらはじく
                if (!StraightMove.IsAllyPenetration && Physics.GetIgnoreLayerCollision(LayerMask.NameToLayer(Mover.LayerName), hit.collider.gameObject.layer))
                {
                    continue;
                }

                if (StraightMove.ContactBehaviour == StraightMovingContactBehaviour.NonStop && StraightMove.IsAllyPenetration)
                {
                    // With NonStop and ally penetration, a hit is skipped when its
                    // LogicalCollision identification IsRelated to the invoker's.
                    var col = hit.collider.gameObject.GetComponent<LogicalCollision>();
                    if (col != null && RelationEvaluater.IsRelated(InvokerIdentification, col.Identification))
                    {
                        continue;
                    }
                }
                                               
                // A hit closer than 0.01 ends the scan at once: the Mover stops where it stands
                // and the staying check is ended.
                if (hit.distance < 0.01f) // 終了処理のあとに不自然な位置に動いてしまうので...  
                {
                    Mover.StopWithSkill();
                    Mover.RepositionImmediate(Mover.transform.position);
                    isCollided = true;
                    if (StayingCheckDisposable != null) 
                    {
                        StayingCheckDisposable.Dispose ();
                    }  
                    return;
                }

                // Otherwise only the nearest hit is kept; on equal distances the earlier hit
                // stays.
                if (firstCollision != null)
                {
                    if (!(firstCollision.Value.distance > hit.distance))
                    {
                        continue;
                    }
                }                                                     
                firstCollision = hit;
            }

            if (firstCollision == null) return;

            Mover.StopWithSkill();
            // The Mover is placed at the nearest hit's contact point and marked collided.
            Mover.RepositionImmediate(firstCollision.Value.point);
            isCollided = true;
            if (StayingCheckDisposable != null) 
            {
                StayingCheckDisposable.Dispose ();//Disposeしないと他の機体に被弾する
            }  
            return;
        }
    }
}
