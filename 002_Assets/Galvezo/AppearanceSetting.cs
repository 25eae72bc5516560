/*
 * Holds the appearance data of one character or enemy and turns it into the motion and effect
 * lookups each kind needs. The shared base builds a table of standard motion keys from its motion
 * fields and derives two extra motion names from the blow and damage names. The character subclass
 * adds its entry, leave and victory motions on top of that table. The enemy subclass adds only
 * effect and hit-shape data. GetEffect is left to each subclass, which returns its own effect ids
 * as a set.
 */
namespace Galvezo
{
    using System.Collections.Generic;
    using System.Linq;
    using SolteRex;
    using UnityEngine;
    
    public abstract class AppearanceSetting
    {
        public AppearanceId id;
        public string model;
        public string motionWait;
        public string motionMove;
        public string motionDamage;
        public string motionBlow;

        protected AppearanceSetting() {}

        public abstract HashSet<string> GetEffect();

        /// <summary>
        /// Builds the key-to-motion-name table shared by both subclasses; keys whose motion is null
        /// or empty are left out.
        /// </summary>
        protected Dictionary<string, string> GetBasicMotion()
        {
            string motionBlowWakeup = null;
            if (!string.IsNullOrEmpty(this.motionBlow))
            {
                // The wakeup name overwrites the sixth character from the end with '5' and appends
                // "_wakeup"; e.g. "A1B2C3D" (7 chars) has index 1 replaced, giving
                // "A5B2C3D_wakeup". The name needs at least six characters, or the array index is
                // out of range.
                var chars = this.motionBlow.ToCharArray();
                chars[chars.Length - 6] = '5';
                motionBlowWakeup = new string(chars) + "_wakeup";
            }

            string motionDamageLoop = null;
            if (!string.IsNullOrEmpty(this.motionDamage))
            {
                // The loop name likewise overwrites the eighth character from the end with '2' and
                // appends "_loop"; "A1CDEFGHI" (9 chars) becomes "A2CDEFGHI_loop". At least eight
                // characters are needed.
                var chars = this.motionDamage.ToCharArray();
                chars[chars.Length - 8] = '2';
                motionDamageLoop = new string(chars) + "_loop";
            }

            Dictionary<string, string> motions = new Dictionary<string, string>
            {
                {"motion_wait", this.motionWait},
                {"motion_move", this.motionMove},
                {"motion_blow", this.motionBlow},
                {"motion_blow_wakeup", motionBlowWakeup},
                {"motion_damage", this.motionDamage},
                {"motion_damage_loop", motionDamageLoop},
            };

            // Unset motions, and derived ones whose source was unset, are filtered out so callers
            // receive only names that are set.
            return motions
                   .Where(x => !string.IsNullOrEmpty(x.Value))
                   .ToDictionary(k => k.Key, v => v.Value);
        }

        /// <summary>
        /// キャラクター及び敵で共通のモーションを返す
        /// </summary>
        public virtual Dictionary<string, string> GetMotion()
        {
            // Filters by value once more; on the base data this gives the same result as
            // GetBasicMotion.
            return GetBasicMotion().Where(x => !string.IsNullOrEmpty(x.Value)).ToDictionary(k => k.Key, v => v.Value);
        }
    }

    public class CharacterAppearanceSetting : AppearanceSetting
    {
        public string motionChangingIn;
        public string motionChangingOut;
        public string victoryMotionId;
        public string victoryEffectId;

        public CharacterAppearanceSetting() {}

        public override Dictionary<string, string> GetMotion()
        {
            // Character-only entries come first and the shared motions are appended; the victory
            // motion uses its own id as both key and value. The victory id must differ from every
            // other key, since both the initializer and ToDictionary reject duplicate keys.
            IEnumerable<KeyValuePair<string, string>> motions =
                new Dictionary<string, string>()
                {
                    // キャラクター固有の定数
                    { "player_motion_entry", this.motionChangingIn },
                    { "player_motion_leave", this.motionChangingOut },
                    
                    // 勝利演出のモーション
                    { victoryMotionId, victoryMotionId },
                }
                .Concat(GetBasicMotion());
            
            return motions.Where(x => !string.IsNullOrEmpty(x.Value)).ToDictionary(k => k.Key, v => v.Value);
        }

        public override HashSet<string> GetEffect()
        {
            // A one-element set holding the victory effect id, which may be null.
            var response = new HashSet<string> { victoryEffectId };
            return response;
        }
    }

    public class EnemyAppearanceSetting : AppearanceSetting
    {
        public string motionAppear;
        public string effectAppear;
        public string effectDead;
        public string effectDisappear;
        public float hitShapeBottom;
        public float hitShapeTop;
        public float hitShapeDiameter;
        public float motionDeadPlayTime;
        public Vector3 enchantEffectPosition;

        public EnemyAppearanceSetting() {}

        public override HashSet<string> GetEffect()
        {
            // Equal effect ids collapse into one set entry; null or empty ids are not filtered
            // out.
            var response = new HashSet<string> { effectAppear, effectDead, effectDisappear };
            return response;
        }
    }
}
