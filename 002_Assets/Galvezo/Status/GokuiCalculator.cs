/*
 * Totals gokui points from a character and its equipped skill cards and turns them into activated
 * masteries. Points are summed per GokuiId from up to three slots on each source. The totals are
 * resolved to GokuiSetting through Locator and ordered. Each total is then matched against its
 * setting's point thresholds, picking at most one mastery per gokui.
 */
using System.Collections.Generic;
using System.Linq;

using SolteRex;

using UnityEngine;

namespace Galvezo.Status {
    public class GokuiCalculator {
        private static void StackGokuiPoint(GokuiId gokuiId, GokuiPoint gokuiPoint, ref Dictionary<GokuiId, GokuiPoint> stack) {
            // Slots with an empty id are skipped, so unused slots add nothing; null character or
            // card sources are skipped by the overloads below.
            if(string.IsNullOrEmpty(gokuiId.Value)) return;

            if(!stack.ContainsKey(gokuiId)) {
                stack.Add(gokuiId, new GokuiPoint(0));
            }
            stack[gokuiId] += gokuiPoint;
        }
        
        private static void StackGokuiPoint(CharacterMasterSetting characterMaster, ref Dictionary<GokuiId, GokuiPoint> stack) {
            if(characterMaster == null) return;

            StackGokuiPoint(characterMaster.gokui1Id, characterMaster.gokuiPoint1, ref stack);
            StackGokuiPoint(characterMaster.gokui2Id, characterMaster.gokuiPoint2, ref stack);
            StackGokuiPoint(characterMaster.gokui3Id, characterMaster.gokuiPoint3, ref stack);
        }

        private static void StackGokuiPoint(SkillCardSetting cardMaster, ref Dictionary<GokuiId, GokuiPoint> stack) {
            if(cardMaster == null) return;

            StackGokuiPoint(cardMaster.gokui1Id, cardMaster.gokui1Point, ref stack);
            StackGokuiPoint(cardMaster.gokui2Id, cardMaster.gokui2Point, ref stack);
            StackGokuiPoint(cardMaster.gokui3Id, cardMaster.gokui3Point, ref stack);
        }

        /// <summary>
        /// Returns the mastery of the last requirement, in enumeration order, whose threshold is at
        /// most point, or null if none is. Example: thresholds 3, 6 and 10 listed in ascending
        /// order with 7 points give the mastery for 6.
        /// </summary>
        public static MasteryId GetActivatedMastery(GokuiSetting setting, GokuiPoint point) {
            MasteryId result = null;

            foreach(var requirement in setting.PointRequirements) {
                if(requirement.Key <= point) {
                    result = requirement.Value;
                }
            }

            return result;
        }

        public static Dictionary<GokuiSetting, GokuiPoint> CalculatePoint(CharacterMasterSetting character, IEnumerable<SkillCardSetting> equipCards) {
            var stack = new Dictionary<GokuiId, GokuiPoint>();

            StackGokuiPoint(character, ref stack);
            foreach(var card in equipCards) {
                StackGokuiPoint(card, ref stack);
            }

            // Ids that Locator cannot resolve are dropped. The second OrderByDescending re-sorts
            // by Pickup and is stable, so ties keep the point order: entries are ordered by Pickup
            // first and points second.
            return stack
                .Where(x => Locator.Instance.Gokui.GetOrDefault(x.Key) != null)
                .ToDictionary(k => Locator.Instance.Gokui.GetOrDefault(k.Key), v => v.Value)
                .OrderByDescending(x => x.Value)
                .OrderByDescending(x => x.Key.Pickup)
                .ToDictionary(k => k.Key, v => v.Value);
        }

        public static List<MasteryId> CalculateActivatedMastery(CharacterMasterSetting character, IEnumerable<SkillCardSetting> equipCards) {
            var gokuiPoint = CalculatePoint(character, equipCards);

            var result = new List<MasteryId>();

            // The character's own mastery comes first when its id is non-empty. Duplicates are not
            // removed, so one mastery can appear more than once.
            if(!string.IsNullOrEmpty(character.masteryId.Value)) {
                result.Add(character.masteryId);
            }

            foreach(var point in gokuiPoint) {
                var mastery = GetActivatedMastery(point.Key, point.Value);

                if(mastery == null) continue;

                result.Add(mastery);
            }

            return result;
        }
    }
}
