/*
 * Stores a sort and filter choice as serializable plain values: the sort type and rarities as
 * ints, and the gokui ids as their string values. Two constructors convert either character or
 * skill card rarities the same way. The defaults use sort type 0, descending order and every gokui
 * id from master data. The character default uses a fixed rarity list, while the card default uses
 * every SkillCardRarity value.
 */
using System.Collections.Generic;
using System.Linq;
using Galvezo.Utility;
using SolteRex;

namespace Galvezo.UI
{

	[System.Serializable]
	public struct SortParameter
	{
		public int sortType;
		public bool ascend;
		public List<int> rarities;
		public List<string> gokuiIds;

		public SortParameter(SortType sortType, bool ascend, List<CharacterRarity> rarities, List<GokuiId> gokuiIds)
		{
			this.sortType = (int)sortType;
			this.ascend = ascend;
			this.rarities = rarities.Select(x => (int)x).ToList();
			this.gokuiIds = gokuiIds.Select(x => x.Value).ToList();
		}

		public SortParameter(SortType sortType, bool ascend, List<SkillCardRarity> rarities, List<GokuiId> gokuiIds)
		{
			this.sortType = (int)sortType;
			this.ascend = ascend;
			this.rarities = rarities.Select(x => (int)x).ToList();
			this.gokuiIds = gokuiIds.Select(x => x.Value).ToList();
		}

		public static SortParameter GenerateDefaultCharacterParam()
		{
			return new SortParameter()
			{
				sortType = 0,
				ascend = false,
				rarities = new List<int>() { 2, 3, 4 },
				gokuiIds = Locator.Instance.Gokui.GetAllSettings().Select(x => x.Id.Value).ToList(),
			};
		}

		public static SortParameter GenerateDefaultCardParam()
		{
			return new SortParameter()
			{
				sortType = 0,
				ascend = false,
				rarities = System.Enum.GetValues(typeof(SkillCardRarity)).Cast<SkillCardRarity>().Select(x=> (int)x).ToList(),
				gokuiIds = Locator.Instance.Gokui.GetAllSettings().Select(x => x.Id.Value).ToList(),
			};
		}
	}
}
