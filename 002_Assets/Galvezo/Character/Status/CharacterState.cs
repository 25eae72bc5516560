/*
 * Gathers a character's temporary battle flags: straight and curve movement, blow and down as
 * reactive booleans, an immune flag with an optional visual effect, and five binder counters for
 * move, rolling, attack, waza and exchange. Each counter is a reactive int floored at 0, and its
 * Binding getter is true while the count is above zero, so independent sources can stack binds. It
 * also carries a run speed multiplier, a collision layer switcher assigned by its owner, and an
 * enchant effect flag.
 */
namespace Galvezo.Character.Status
{
    using Galvezo.UniRxExtension;
    using System;
    using UniRx;

    public class CharacterState
    {
        public CharacterState()
        {
            // All five counters share ClampBinderCount, so a decrement below zero stays at 0.
            moveBinderCount = new SelectableIntReactiveProperty(ClampBinderCount);
            rollingBinderCount = new SelectableIntReactiveProperty(ClampBinderCount);
            attackBinderCount = new SelectableIntReactiveProperty(ClampBinderCount);
            wazaBinderCount = new SelectableIntReactiveProperty(ClampBinderCount);
            exchangeBinderCount = new SelectableIntReactiveProperty(ClampBinderCount);
        }

        /// <summary>
        /// Plain bool, not reactive, so changes to immunity raise no notification.
        /// </summary>
        private bool isImmune;
        private BoolReactiveProperty isStraightMoving = new BoolReactiveProperty(false);
        private BoolReactiveProperty isCurveMoving = new BoolReactiveProperty(false);
        private BoolReactiveProperty isBlow = new BoolReactiveProperty(false);
        private BoolReactiveProperty isDown = new BoolReactiveProperty(false);
        /// <summary>
        /// Created without a target; the owner must call SetTarget for Start and Stop to show
        /// anything, as Character does with the controller's model.
        /// </summary>
        private ImmuneEffect immuneEffect = new ImmuneEffect();
        public BoolReactiveProperty IsStraightMoving { get { return isStraightMoving; } }
        public BoolReactiveProperty IsCurveMoving { get { return isCurveMoving; } }
        public BoolReactiveProperty IsBlow { get { return isBlow; } }
        public BoolReactiveProperty IsDown { get { return isDown; } }
        public bool IsImmune { get { return isImmune; } }
        public ImmuneEffect ImmuneEffect { get { return immuneEffect; } }

        public void StartImmune(TimeSpan span)
        {
            isImmune = true;
            // The flag is set even without a target; only the visual effect is skipped.
            if (immuneEffect.HasTarget)
            {
                immuneEffect.Start(span);
            }
        }

        public void StopImmune()
        {
            isImmune = false;
            if (immuneEffect.HasTarget)
            {
                immuneEffect.Stop();
            }
        }

        /// <summary>
        /// Changes only the flag and leaves any running effect untouched.
        /// </summary>
        public void SetImmuneValue(bool value)
        {
            isImmune = value;
        }

        private SelectableIntReactiveProperty moveBinderCount;
        public SelectableIntReactiveProperty MoveBinderCount { get { return moveBinderCount; } }
        public bool IsMoveBinding { get { return this.moveBinderCount.Value > 0; } }

        private SelectableIntReactiveProperty rollingBinderCount;
        public SelectableIntReactiveProperty RollingBinderCount { get { return rollingBinderCount; } }
        public bool IsRollingBinding { get { return this.rollingBinderCount.Value > 0; } }

        private SelectableIntReactiveProperty attackBinderCount;
        public SelectableIntReactiveProperty AttackBinderCount { get { return attackBinderCount; } }
        public bool IsAttackBinding { get { return this.attackBinderCount.Value > 0; } }

        private SelectableIntReactiveProperty wazaBinderCount;
        public SelectableIntReactiveProperty WazaBinderCount { get { return wazaBinderCount; } }
        public bool IsWazaBinding { get { return this.wazaBinderCount.Value > 0; } }

        private SelectableIntReactiveProperty exchangeBinderCount;
        public SelectableIntReactiveProperty ExchangeBinderCount { get { return exchangeBinderCount; } }
        public bool IsExchangeBinding { get { return this.exchangeBinderCount.Value > 0; } }

        public void IncrementAllBind()
        {
            // Each call adds one bind on every action and needs one DecrementAllBind to release
            // it; two increments followed by one decrement leave every Binding getter true.
            this.moveBinderCount.Value++;
            this.rollingBinderCount.Value++;
            this.attackBinderCount.Value++;
            this.wazaBinderCount.Value++;
            this.exchangeBinderCount.Value++;
        }

        public void DecrementAllBind()
        {
            // Counts clamp at 0, so an extra decrement does not go negative, and the next
            // increment starts again from zero.
            this.moveBinderCount.Value--;
            this.rollingBinderCount.Value--;
            this.attackBinderCount.Value--;
            this.wazaBinderCount.Value--;
            this.exchangeBinderCount.Value--;
        }

        /// <summary>
        /// Starts at 1, which leaves run speed unscaled.
        /// </summary>
        private FloatReactiveProperty runSpeedMultiplier = new FloatReactiveProperty(1f);

        public ReactiveProperty<float> RunSpeedMultiplier { get { return runSpeedMultiplier; } }

        /// <summary>
        /// Assigned by the owner after construction and null until then.
        /// </summary>
        public CollisionLayer CollisionLayer { get; set; }

        public bool EnabledEnchantEffect { get; set; }

        private int ClampBinderCount(int count)
        {
            return Math.Max(0, count);
        }
    }
}
