/*
 * Battle settings filled by Unity serialization. The recovery interval is stored as private
 * seconds and exposed only as a TimeSpan.
 */
using System;
using UnityEngine;

namespace Galvezo
{
    [Serializable]
    public struct GeneralBattleSetting
    {
        [SerializeField]
        private float WaitingCharacterRecoveryIntervalSeconds;
        public float GettingUpSecondsForBlowDown;
        public string SpecialHitEffect;
        public int SkillCardMaxLevel;

        public TimeSpan WaitingRecoveryInterval { get { return TimeSpan.FromSeconds(WaitingCharacterRecoveryIntervalSeconds); } }
    }
}
