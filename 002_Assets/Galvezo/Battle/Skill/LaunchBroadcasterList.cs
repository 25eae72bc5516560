/*
 * Broadcaster registry keyed by launch instance ID. It can find every broadcaster for a character
 * ID, scanning all entries and returning an empty array when none match. Clear tells every
 * listener CanceledBySkillSet before emptying the list.
 */
using System.Linq;
using SolteRex;

namespace Galvezo.Battle.Skill
{
    public class LaunchBroadcasterList : BroadcasterList<SkillLaunchInstanceID, Broadcaster>
    {
        public LaunchBroadcasterList()
        {
        }

        public Broadcaster[] FindByCharacterID(string id)
        {
            return broadcasters.Where(kv => kv.Value.CharacterID == id).Select(kv => kv.Value).ToArray();
        }

        public override void Clear()
        {
            foreach (var skillInstance in broadcasters)
            {
                // Runs before base.Clear, while each broadcaster still holds its listeners.
                skillInstance.Value.Broadcast<ICancelable>(t => t.Cancel(SkillCancelReason.CanceledBySkillSet));
            }

            base.Clear();
        }
    }
}
