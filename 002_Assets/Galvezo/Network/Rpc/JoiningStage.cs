/*
 * Pairs a quest id with a stage instance id and compares the pairs by value. The nested comparer
 * hashes both fields together, so each distinct pair can act as a key.
 */
using System.Collections.Generic;
using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc
{
    public class JoiningStage
    {
        public class JoiningStageEqualityComparer : EqualityComparer<JoiningStage>
        {
            public override bool Equals(JoiningStage v1, JoiningStage v2)
            {
                return v1.EqualsValue(v2);
            }

            public override int GetHashCode(JoiningStage joiningStage)
            {
                // The QuestId hash, or 0 when it is null, is multiplied by 397 and XORed with the
                // instance id. For example, a null QuestId with instance 7 gives 0 ^ 7 = 7. Equal
                // pairs always produce equal hashes.
                return ((joiningStage.QuestId == null ? 0 : joiningStage.QuestId.GetHashCode()) * 397) ^ joiningStage.StageInstanceId;
            }
        }

        [SerializeInfo("QuestId")]
        public string QuestId { get; set; }
        [SerializeInfo("StageInstanceId")]
        public int StageInstanceId { get; set; }

        public bool EqualsValue(JoiningStage joiningStage)
        {
            if (QuestId != joiningStage.QuestId)
            {
                return false;
            }
            if (StageInstanceId != joiningStage.StageInstanceId)
            {
                return false;
            }
            return true;
        }
    }
}
