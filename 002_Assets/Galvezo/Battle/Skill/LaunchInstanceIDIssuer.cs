/*
 * Issues client launch IDs from a static counter shared by all callers: "c", the counter padded to
 * ten digits, then the player ID. Count 7 and player "P1" give "c0000000007P1"; the first ID uses
 * 0.
 */
using SolteRex;

namespace Galvezo.Battle.Skill
{
	public static class LaunchInstanceIDIssuer
    {
		/// <summary>
		/// Appendix A.59 で必要な構成に変更
		/// c1234567890[PlayerID]
		/// cはClientの事です。
		/// </summary>
		static int count = 0;
		public static SkillLaunchInstanceID Issue(string playerID)
		{
			var id = string.Format("c{0:D10}{1}", count++, playerID); 
			return new SkillLaunchInstanceID(id);
		}
    }
}
