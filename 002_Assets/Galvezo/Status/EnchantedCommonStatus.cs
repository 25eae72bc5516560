/*
 * Applies enchant settings to a character's base CommonStatus. Each Calculate call turns one
 * EnchantSetting into a target stat, a signed amount and a flat-or-percentage flag. It then adds
 * that amount to the stat's NumericStatusValue as a prebattle bonus. Settings marked LazyAttaching
 * and settings in unlisted categories are ignored. Bonuses accumulate across calls, and GetValue
 * builds a fresh CommonStatus by passing each base field through its accumulator.
 */
using System.Collections.Generic;


using UnityEngine;

namespace Galvezo.Status {
    internal class EnchantedCommonStatus {
        public enum StatusType {
            HitPoint,
            AuraPoint,
            Attack,
            Defence,
            HitPointRecovery,
            AuraPointRecovery,
            CriticalRate,
            MovingSpeed
        }

        /// <summary>
        /// Result of parsing one setting: which stat it targets, the signed amount, and whether
        /// that amount is a percentage.
        /// </summary>
        private struct Value {
            public StatusType type;
            public float effectiveValue;
            public bool isPercentage;
        }

        /// <summary>
        /// Base stats passed to the constructor; this class only reads them, in GetValue.
        /// </summary>
        private CommonStatus defaultValue;
        /// <summary>
        /// One accumulator per StatusType member, so a lookup by any of the eight types always
        /// finds an entry.
        /// </summary>
        private Dictionary<StatusType, NumericStatusValue> statusValue = new Dictionary<StatusType, NumericStatusValue>()
        {
            {StatusType.HitPoint, new NumericStatusValue()},
            {StatusType.AuraPoint, new NumericStatusValue()},
            {StatusType.Attack, new NumericStatusValue()},
            {StatusType.Defence, new NumericStatusValue()},
            {StatusType.HitPointRecovery, new NumericStatusValue()},
            {StatusType.AuraPointRecovery, new NumericStatusValue()},
            {StatusType.CriticalRate, new NumericStatusValue()},
            {StatusType.MovingSpeed, new NumericStatusValue()}
        };

        public EnchantedCommonStatus(CommonStatus status) {
            this.defaultValue = status;
        }

        /// <summary>
        /// Builds a new object on each call, so the result reflects every Calculate call made so
        /// far. Each base field is paired with the accumulator of the matching stat.
        /// </summary>
        public CommonStatus GetValue() {
            return new CommonStatus()
            {
                hp = this.statusValue[StatusType.HitPoint].GetNakedValue(this.defaultValue.hp),
                ap = this.statusValue[StatusType.AuraPoint].GetNakedValue(this.defaultValue.ap),
                atk = this.statusValue[StatusType.Attack].GetNakedValue(this.defaultValue.atk),
                def = this.statusValue[StatusType.Defence].GetNakedValue(this.defaultValue.def),
                hpRecovery = this.statusValue[StatusType.HitPointRecovery].GetNakedValue(this.defaultValue.hpRecovery),
                auraRecovery = this.statusValue[StatusType.AuraPointRecovery].GetNakedValue(this.defaultValue.auraRecovery),
                criticalRate = this.statusValue[StatusType.CriticalRate].GetNakedValue(this.defaultValue.criticalRate),
                movingSpeed = this.statusValue[StatusType.MovingSpeed].GetNakedValue(this.defaultValue.movingSpeed)
            };
        }

        public void Calculate(EnchantSetting setting) {
            Value valeu;
            if(!EnchantedCommonStatus.TryGetValue(setting, out valeu)) return;

            // The returned value is written back to the dictionary, so the change is kept whether
            // NumericStatusValue is a class or a struct.
            this.statusValue[valeu.type] = CalculateValue(this.statusValue[valeu.type], valeu);
        }

        private static NumericStatusValue CalculateValue(NumericStatusValue status, Value valeu) {
            if (valeu.isPercentage) {
                // Percentage enchants go to the coefficient and flat ones to the additive part;
                // both count as prebattle adjustments.
                status.AddPrebattleCoefficient(valeu.effectiveValue);
            }
            else {
                status.AddPrebattle(valeu.effectiveValue);
            }
            return status;
        }

        private static bool TryGetValue(EnchantSetting setting, out Value value) {
            value = default(Value);

            // Settings flagged LazyAttaching yield no value here, so Calculate leaves every stat
            // unchanged for them.
            if (setting.LazyAttaching) return false;

            // Each Basic and Advanced pair maps to one stat, and the comparison passes true only
            // for the Basic member of the pair. Categories not listed fall through to return
            // false.
            switch (setting.Category) {
                case SolteRex.EnchantCategory.HitPointPositiveBasic:
                case SolteRex.EnchantCategory.HitPointPositiveAdvanced:
                    value = GetValue(StatusType.HitPoint, setting.Category == SolteRex.EnchantCategory.HitPointPositiveBasic, setting);
                    return true;

                case SolteRex.EnchantCategory.AuraPointPositiveBasic:
                case SolteRex.EnchantCategory.AuraPointPositiveAdvanced:
                    value = GetValue(StatusType.AuraPoint, setting.Category == SolteRex.EnchantCategory.AuraPointPositiveBasic, setting);
                    return true;

                case SolteRex.EnchantCategory.AttackPositiveAdvanced:
                case SolteRex.EnchantCategory.AttackPositiveBasic:
                    value = GetValue(StatusType.Attack, setting.Category == SolteRex.EnchantCategory.AttackPositiveBasic, setting);
                    return true;

                case SolteRex.EnchantCategory.DefencePositiveAdvanced:
                case SolteRex.EnchantCategory.DefencePositiveBasic:
                    value = GetValue(StatusType.Defence, setting.Category == SolteRex.EnchantCategory.DefencePositiveBasic, setting);
                    return true;

                case SolteRex.EnchantCategory.HitPointRecoveryPositiveBasic:
                case SolteRex.EnchantCategory.HitPointRecoveryPositiveAdvanced:
                    value = GetValue(StatusType.HitPointRecovery, setting.Category == SolteRex.EnchantCategory.HitPointRecoveryPositiveBasic, setting);
                    return true;

                case SolteRex.EnchantCategory.AuraPointRecoveryPositiveBasic:
                case SolteRex.EnchantCategory.AuraPointRecoveryPositiveAdvanced:
                    value = GetValue(StatusType.AuraPointRecovery, setting.Category == SolteRex.EnchantCategory.AuraPointRecoveryPositiveBasic, setting);
                    return true;

                case SolteRex.EnchantCategory.CriticalRatePositiveBasic:
                case SolteRex.EnchantCategory.CriticalRatePositiveAdvanced:
                    value = GetValue(StatusType.CriticalRate, setting.Category == SolteRex.EnchantCategory.CriticalRatePositiveBasic, setting);
                    return true;

                case SolteRex.EnchantCategory.MovingSpeedBasic:
                case SolteRex.EnchantCategory.MovingSpeedAdvanced:
                    value = GetValue(StatusType.MovingSpeed, setting.Category == SolteRex.EnchantCategory.MovingSpeedBasic, setting);
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Example: an AttackPositiveBasic setting whose values give 10 and true yields Attack,
        /// +10, as a percentage. An AttackPositiveAdvanced setting with the same values yields -10.
        /// </summary>
        private static Value GetValue(StatusType type, bool positive, EnchantSetting setting) {
            // ToEffectiveValue(0) supplies the magnitude and ToBoolean(1) supplies the percentage
            // flag.
            var basicValue = setting.Values.ToEffectiveValue(0);
            basicValue = positive ? basicValue : -basicValue;

            return new Value() {
                type = type,
                effectiveValue = basicValue,
                isPercentage = setting.Values.ToBoolean(1)
            };
        }
    }
}
