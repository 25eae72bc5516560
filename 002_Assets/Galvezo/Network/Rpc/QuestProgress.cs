/*
 * Tracks a quest id with play and iteration counts for MsgPack transfer. EqualsValue compares all
 * three fields, and the nested comparer folds all three into its hash.
 */
namespace Galvezo.Network.Rpc
{
    using System.Collections.Generic;
    using Galvezo.Network.MsgPack;


    public class QuestProgress
    {
        public QuestProgress()
        {
        }


        [SerializeInfo("Id", false)]
        public string Id
        {
            get;
            set;
        }

        [SerializeInfo("PlayCount", false)]
        public int PlayCount
        {
            get;
            set;
        }

        [SerializeInfo("IterationCount", false)]
        public int IterationCount
        {
            get;
            set;
        }

        /// <summary>
        /// A match needs all three fields equal. Id compares by string value, with null equal to
        /// null.
        /// </summary>
        public bool EqualsValue(QuestProgress questProgress)
        {
            if (Id != questProgress.Id) { return false; }
            if (PlayCount != questProgress.PlayCount) { return false; }
            if (IterationCount != questProgress.IterationCount) { return false; }
            return true;
        }

        public class QuestProgressEqualityComparer : EqualityComparer<QuestProgress>
        {
            public override bool Equals(QuestProgress  v1, QuestProgress v2)
            {
                return v1.EqualsValue(v2);
            }

            /// <summary>
            /// The three fields are combined with multiplier 31. For example, a null Id, PlayCount
            /// 2 and IterationCount 3 give (0 * 31 + 2) * 31 + 3 = 65. Swapping the counts gives
            /// 96, so the order of fields changes the hash.
            /// </summary>
            public override int GetHashCode(QuestProgress questProgress)
            {
                // unchecked lets the multiplications wrap on overflow instead of throwing, which
                // matters when Id's hash is large.
                unchecked
                {
                    int hash = questProgress.Id != null ? questProgress.Id.GetHashCode() : 0;
                    hash = hash * 31 + questProgress.PlayCount;
                    hash = hash * 31 + questProgress.IterationCount;
                    return hash;
                }
            }
        }
    }


}
