/*
 * Keeps a list of allowed rarities and a list of gokui ids, and filters card holders by them.
 * SetCondition replaces both lists by reference.
 */
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using SolteRex;
using System.Collections.Generic;
using System.Linq;

namespace Galvezo.UI
{
    internal class SkillCardFilter
    {

		public List<SkillCardRarity> Rarities { get; private set; }
		public List<GokuiId> GokuiIds { get; private set; }

		public SkillCardFilter(List<SkillCardRarity> rarities, List<GokuiId> gokuiIds)
		{
			SetCondition(rarities, gokuiIds);
		}

		public void SetCondition(List<SkillCardRarity> rarities, List<GokuiId> gokuiIds)
		{
			this.Rarities = rarities;
			this.GokuiIds = gokuiIds;
		}


		/// <summary>
		/// フィルタを実行する
		/// </summary>
		/// <typeparam name="T">フィルタをしたいアイテムの型</typeparam>
		/// <param name="list">IsCardHolderにcardプロパティで設定できる</param>
		/// <param name="exclusion">同時に配置したくないアイテムのリスト</param>
		/// <returns></returns>
		public IEnumerable<T> Execution<T>(IEnumerable<T> list, params T[] exclusion) where T : ICardHolder
		{
			// The Where is lazy, so the current Rarities and GokuiIds are read when the result is
			// enumerated, not when this is called. Any item whose card Id matches an exclusion
			// item passes without a check. Every other item passes only if its rarity is in
			// Rarities and at least one of its three gokui ids is in GokuiIds. An empty list
			// therefore rejects every item that is not excluded.
			return list.Where(x =>
			{
				if(exclusion.Any(item =>
				{
					return x.Card.Id == item.Card.Id;
				}))
				{
					return true;
				}

				var master = Locator.Instance.SkillCard.GetOrDefault(new SkillCardId(x.Card.MasterSkillCardId));

				var accept_rarity = Rarities.Any((rarity) => {
					return master.rarity == rarity; 
				});

				var accept_gokui = GokuiIds.Any((gokui) => {
					return
						master.gokui1Id == gokui ||
						master.gokui2Id == gokui ||
						master.gokui3Id == gokui;
				});

				return accept_rarity && accept_gokui;
			});
		}
	}
}
