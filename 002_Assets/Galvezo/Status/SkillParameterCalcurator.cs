/*
 * Interpolates a skill parameter linearly between its level-1 and level-5 values from the
 * settings. It is used for aura cost, which is truncated to int, and for cooldown.
 */
using UnityEngine; 

namespace Galvezo.Status { 

    public class SkillParameterCalcurator { 

        public static int CalculateAura(
            SkillTimelineSetting timelineSetting,
            int skillLevel
        ) {
            return (int)CalculateParameter(
                      timelineSetting.Aura,
                      timelineSetting.AuraMaximal,
                      skillLevel
                   );
        }
        
        public static float CalculateCooldown(
            SkillSetting skillSetting,
            int skillLevel
        ) {

            return CalculateParameter(
                      skillSetting.CooldownTime,
                      skillSetting.CooldownTimeMaximal,
                      skillLevel
                   );
        }
        
        private static float CalculateParameter(
            float initialParameter,
            float finalParameter,
            int skillLevel
        ) {
            
            // t = (level - 1) / 4, clamped to 0..1 by Lerp: level 3 gives the midpoint, levels at
            // or below 1 give the initial value and levels above 5 give the final value.
            return Mathf.Lerp(
                      initialParameter,
                      finalParameter,
                      (float)(skillLevel - 1) / (float)(numberOfSkillLevels - 1)
                   );
        }

        private static readonly int numberOfSkillLevels = 5;
        
    } 

}
