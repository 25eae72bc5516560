/*
 * Serializable structs hold general tuning values edited as seconds: immunity windows, swap
 * timeline lengths and auto-play skill lottery weights. Their read-only properties turn those
 * seconds into TimeSpan values. The public auto-play floats and ints are read directly, while the
 * private seconds fields are reached only through the converted properties. Two further structs
 * are built from string arrays. One turns episode IDs into an ordered lookup and the other turns
 * quest IDs into a membership check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolteRex;
using UnityEngine;

namespace Galvezo
{
	[Serializable]
	public struct GeneralImmuneSetting
	{
		/// <summary>ダウン後 (秒)</summary>
		[SerializeField] private float AfterDown;

		/// <summary>進入時 (秒)</summary>
		[SerializeField] private float EnteringQuest;

		/// <summary>復活後 (秒)</summary>
		[SerializeField] private float Revived;

		/// <summary>クエスト開始</summary>
		public TimeSpan QuestStart => TimeSpan.FromSeconds(EnteringQuest);
	}

	[Serializable]
	public struct GeneralExchangeSetting
	{
		/// <summary>ダウン時 Timeline 再生時間(秒)</summary>
		[SerializeField] private float DownMotionPlayTime;

		/// <summary>入れ替わり、開始時 TimeLine 再生時間 (秒)</summary>
		[SerializeField] private float EntryMotionPlayTime;

		/// <summary>入れ替わり、終了時 TimeLine 再生時間 (秒)</summary>
		[SerializeField] private float LeaveMotionPlaytime;

		/// <summary>ダウン時 Timeline 再生時間</summary>
		public TimeSpan DownTime => TimeSpan.FromSeconds(DownMotionPlayTime);

		/// <summary>入れ替わり、開始時 TimeLine 再生時間</summary>
		public TimeSpan EntryTime => TimeSpan.FromSeconds(EntryMotionPlayTime);

		/// <summary>入れ替わり、終了時 TimeLine 再生時間</summary>
		public TimeSpan LeaveTime => TimeSpan.FromSeconds(LeaveMotionPlaytime);
	}

	[Serializable]
	public struct GeneralAutoPlaySetting
	{
		/// <summary>遠距離優先度</summary>
		public float FarRangeRaito;

		/// <summary>近距離優先度</summary>
		public float NearRangeRaito;

		/// <summary>最遠距離優先度</summary>
		public float FarthestRange;

		/// <summary>最近距離優先度</summary>
		public float NearestRange;

		/// <summary>スキル発動抽選時，除外されるために必要な重み</summary>
		public int SkillWeight;

		/// <summary>スキル発動抽選の重みの総計</summary>
		public int SkillTotalWeight;

		/// <summary>一度スキルを発動した時の重みの減少時間(秒)</summary>
		[SerializeField] private float SkillWeightReduceTime;

		/// <summary>ガチャ発動可能になるまでの時間(秒)</summary>
		[SerializeField] private float HealSkillInvokableTime;

		/// <summary>スキル抽選間隔(秒)</summary>
		[SerializeField] private float SkillReLotTime;

		/// <summary>一度スキルを発動した時の重みの減少時間</summary>
		public TimeSpan WeightReduceTime => TimeSpan.FromSeconds(SkillWeightReduceTime);

		/// <summary>ガチャ発動可能になるまでの時間</summary>
		public TimeSpan HealInvokableTime => TimeSpan.FromSeconds(HealSkillInvokableTime);

		/// <summary>直前に発動したガチャを除く，スキル発動ガチャの適用時間</summary>
		public TimeSpan ReLotTime => TimeSpan.FromSeconds(SkillReLotTime);
	}

	/// <summary>
	/// Needs the constructor: a default instance leaves order null, so IndexOf would throw.
	/// </summary>
	public struct MemoryQuestEpisodeOrderSetting
	{
		private readonly List<QuestEpisodeID> order;

		public MemoryQuestEpisodeOrderSetting(IEnumerable<string> array)
		{
			// Takes one pass over the strings and wraps each one as an episode ID. List position
			// becomes the episode's rank.
			order = array.Select(x => new QuestEpisodeID(x)).ToList();
		}

		public int IndexOf(QuestEpisodeID id)
		{
			// Listed IDs return their list position, and any other ID returns int.MaxValue, so it
			// ranks after every listed one. For example, with order built from "a" and "b", "b"
			// gives 1 and "c" gives int.MaxValue.
			return order.Contains(id) ? order.IndexOf(id) : int.MaxValue;
		}
	}

	public struct ReviewGuidSkitQuestSeting
	{
		private readonly List<QuestID> questIDs;

		/// <summary>
		/// As above, a default instance has a null list and Contains would throw.
		/// </summary>
		public ReviewGuidSkitQuestSeting(IEnumerable<string> array)
		{
			questIDs = array.Select(x => new QuestID(x)).ToList();
		}

		public bool Contains(QuestID questId)
		{
			// The lookup is a linear search over the wrapped quest IDs.
			return questIDs.Contains(questId);
		}
	}
}
