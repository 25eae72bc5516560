/*
 * Decides whether two team identifiers count as friends by checking a fixed list of pairs in both
 * directions. A is paired with every team from A to F, while each of B to F is paired only with
 * itself, so A is friendly to all and the others only to their own team.
 */
using System.Collections.Generic;
using System.Linq;
using SolteRex;

namespace Galvezo.Scene.Action
{
	public static class RelationEvaluater
	{
		static readonly List<KeyValuePair<IdentificationFriendOrFoe, IdentificationFriendOrFoe>> friendRelations
			= new List<KeyValuePair<IdentificationFriendOrFoe, IdentificationFriendOrFoe>>
		{
			new KeyValuePair<IdentificationFriendOrFoe, IdentificationFriendOrFoe>(IdentificationFriendOrFoe.A, IdentificationFriendOrFoe.A),
			new KeyValuePair<IdentificationFriendOrFoe, IdentificationFriendOrFoe>(IdentificationFriendOrFoe.A, IdentificationFriendOrFoe.B),
			new KeyValuePair<IdentificationFriendOrFoe, IdentificationFriendOrFoe>(IdentificationFriendOrFoe.A, IdentificationFriendOrFoe.C),
			new KeyValuePair<IdentificationFriendOrFoe, IdentificationFriendOrFoe>(IdentificationFriendOrFoe.A, IdentificationFriendOrFoe.D),
			new KeyValuePair<IdentificationFriendOrFoe, IdentificationFriendOrFoe>(IdentificationFriendOrFoe.A, IdentificationFriendOrFoe.E),
			new KeyValuePair<IdentificationFriendOrFoe, IdentificationFriendOrFoe>(IdentificationFriendOrFoe.A, IdentificationFriendOrFoe.F),
			// 各チーム 自分自身と
			new KeyValuePair<IdentificationFriendOrFoe, IdentificationFriendOrFoe>(IdentificationFriendOrFoe.B, IdentificationFriendOrFoe.B),
			new KeyValuePair<IdentificationFriendOrFoe, IdentificationFriendOrFoe>(IdentificationFriendOrFoe.C, IdentificationFriendOrFoe.C),
			new KeyValuePair<IdentificationFriendOrFoe, IdentificationFriendOrFoe>(IdentificationFriendOrFoe.D, IdentificationFriendOrFoe.D),
			new KeyValuePair<IdentificationFriendOrFoe, IdentificationFriendOrFoe>(IdentificationFriendOrFoe.E, IdentificationFriendOrFoe.E),
			new KeyValuePair<IdentificationFriendOrFoe, IdentificationFriendOrFoe>(IdentificationFriendOrFoe.F, IdentificationFriendOrFoe.F),
		};

		/// <summary>
		/// Argument order does not matter. For example, (C, A) matches the pair (A, C) through the
		/// reversed check, while (B, C) matches no pair and returns false.
		/// </summary>
		public static bool IsRelated(IdentificationFriendOrFoe a, IdentificationFriendOrFoe b)
		{
			return friendRelations.Any(x =>
				   // a が (b) に 属してるのか, もしくは (b) が (a) に属していると判定する
				   x.Key == a && x.Value == b || x.Key == b && x.Value == a);
		}
	}
}
