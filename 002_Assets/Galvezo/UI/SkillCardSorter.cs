/*
 * Orders card holders by a chosen SortType with a fixed chain of tie-breakers. Messages and ToName
 * share SortTypeExtension's table of display names.
 */
using System.Collections.Generic;
using System.Linq;
using Galvezo.Network;
using Galvezo.Network.Rpc;
using Galvezo.Utility;
using SolteRex;
using Galvezo.Status;

namespace Galvezo.UI
{
    internal class SkillCardSorter
    {
		public SortType SortedType { get; private set; }
		public bool Ascend { get; private set; }
		public Dictionary<SortType, MessageId> Messages { get { return SortTypeExtension.SortTypeMessage; } }

		public string ToName()
		{
			return SortedType.ToName();
		}

		public SkillCardSorter(SortType sortType, bool ascend)
		{
			SetCondition(sortType, ascend);
		}

		public void SetCondition(SortType sortType, bool ascend)
		{
			this.SortedType = sortType;
			this.Ascend = ascend;
		}

		public void SetAscend(bool ascend)
		{
			this.Ascend = ascend;
		}

		/// <summary>
		/// ソートをかける
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="list"></param>
		/// <returns></returns>
		public IEnumerable<T> Execution<T>(IEnumerable<T> list) where T : ICardHolder
		{
			// The chosen key comes first. Ties then fall to rarity, classification order, level,
			// master id and finally obtain time. For example, two cards with equal HP are ordered
			// by rarity value, and if those also match, by classification.
			var sort =
			list.OrderBy(x => {
				return GetParameter(SortedType, x.Card);
			})
			.ThenBy(x => {
				return GetParameter(SortType.Rarity, x.Card);
			})
			.ThenBy(x =>
			{
				return GetTypeOrder(x.Card); 
			})
			.ThenBy(x =>
			{
				return GetParameter(SortType.Level, x.Card);
			})
			.ThenBy(x =>
			{
				return x.Card.MasterSkillCardId;
			})
			.ThenBy(x =>
			{
				return GetParameter(SortType.Obtain, x.Card);
			});

			// Descending order reverses the whole ascending chain, so the tie-breakers flip as
			// well; Reverse buffers the entire sequence before it yields anything.
			return Ascend ? sort : sort.Reverse();
		}

		/// <summary>
		/// パラメータの取得
		/// </summary>
		/// <param name="type"></param>
		/// <param name="item"></param>
		/// <returns></returns>
		private static long GetParameter(SortType type, SkillCard item)
		{
			// The Hp, Ap, Attack and Defense keys recalculate the card's status, so each sort
			// recomputes the status for every element.
			switch (type)
			{
				case SortType.Obtain:
					return item.GotAt;
				case SortType.Rarity:
					return (int)GetMaster(item.MasterSkillCardId).rarity;
				case SortType.Level:
					return item.CurrentLevel;
				case SortType.Hp:
					return StatusCalculator.CalculateSkillCardStatus(item).hp;
				case SortType.Ap:
					return StatusCalculator.CalculateSkillCardStatus(item).ap;
				case SortType.Attack:
					return StatusCalculator.CalculateSkillCardStatus(item).atk;
				case SortType.Defense:
					return StatusCalculator.CalculateSkillCardStatus(item).def;
				default:
					// A SortType with no case gives every element the same key, so the
					// tie-breakers alone decide the order.
					return long.MaxValue;
			}
		}


		/// <summary>
		/// サムネ並び用の順序取得
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		private static int GetTypeOrder(SkillCard item)
		{
			//その他は一番下に表示される
			return (int)GetMaster(item.MasterSkillCardId).classification;
		}

		/// <summary>
		/// マスタの取得
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		private static SkillCardSetting GetMaster(string id)
		{
			return Locator.Instance.SkillCard.GetOrDefault(new SkillCardId(id));
		}
    }



}
