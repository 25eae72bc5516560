/*
 * Holds a guild and its board text with a value comparison, and an equality comparer built on it
 * for hashed collections.
 */
using System.Collections.Generic;
using SolteRex;

using Galvezo.Network.MsgPack;

namespace Galvezo.Network.Rpc {
    public class AffiliatedGuild {
        [SerializeInfo("Guild", false)]
        public Guild Guild { get; set; }
        [SerializeInfo("Board", false)]
        public string Board { get; set; }
        /// <summary>
        /// Two null guilds count as equal; otherwise both must be set and match by
        /// Guild.EqualsValue, and Board must match by string equality. A null argument throws
        /// NullReferenceException.
        /// </summary>
        public bool EqualsValue(AffiliatedGuild affiliatedGuild) {
            if (Guild == null) {
              if (affiliatedGuild.Guild != null) {
                return false;
              }
            } else {
              if (affiliatedGuild.Guild == null) {
                return false;
              }
              if (!Guild.EqualsValue(affiliatedGuild.Guild)) {
                return false;
              }
            }
            if (Board != affiliatedGuild.Board) {
                return false;
            }
            return true;
        }
  public class AffiliatedGuildEqualityComparer : EqualityComparer<AffiliatedGuild> {
    public override bool Equals (AffiliatedGuild v1, AffiliatedGuild v2) {
      return v1.EqualsValue(v2);
    }
    public override int GetHashCode (AffiliatedGuild affiliatedGuild) {
      // Hashes only Board, so values equal by EqualsValue always share a hash; a null Board hashes
      // to 0.
      return affiliatedGuild.Board == null ? 0 : affiliatedGuild.Board.GetHashCode();
    }
  }
    }
}
