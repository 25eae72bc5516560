using System;
using System.IO;
using System.Linq;
using Galvezo.Asset;
using Galvezo.Generic;
using WordFilter = Galvezo.Generic.Message.WordFilter;
using NgWordSettingHolder = Galvezo.Generic.Message.NgWordSettingHolder;
using SafeWordSettingHolder = Galvezo.Generic.Message.SafeWordSettingHolder;
using Galvezo.Scene.Action;
using Galvezo.Server;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using Xunit;
using Exp = Galvezo.Generic.ExperiencePoint;
using Quest = Galvezo.Generic.Quest;

namespace Galvezo.Tests
{
	public class MasterDataTests
	{
		/// <summary>
		/// Blocks until the load emits or completes. Either ends the wait, so an observable that
		/// completes without a value still returns; World.Run is given up to 60 seconds.
		/// </summary>
		static void Await(IObservable<Unit> load)
		{
			bool done = false;
			load.Subscribe(_ => done = true, () => done = true);
			World.Run(() => done, 60f);
		}

		[Fact]
		public void LocatorLoadsTheHoldersFromTheCacheServer()
		{
			World.Start();
			// The system guide sets the cache server address (see NetworkTests), so it has to be
			// sent before any Locator load.
			Await(new Api.GetSystemGuideRequest().Send());
			Await(Locator.Instance.LoadForTitle());
			Await(Locator.Instance.LoadForLobby());
			Await(Locator.Instance.LoadForAction());
			Await(SoundLoader.LoadCommonData());
			var quest = Locator.Instance.Quest.GetOrDefault(new QuestID("Quest_Sto_N_001_B_001"));
			var stage = new StageResourceSerializer().Deserialize(File.ReadAllText(Path.Combine(StandIns.DataPath, "stages", quest.stage + ".json")));
			Await(Locator.Instance.LoadActionStageResource(quest, stage));

			Assert.Equal(QuestType.Battle, quest.type);
			Assert.Equal(NenAttribute.Strengthen, Locator.Instance.Character.GetOrDefaultMaster("Chr_Gon_5010").nenType);
			Assert.NotNull(Locator.Instance.Skill.GetOrDefault(new SkillID("Skill_Ant_001_001")));
			Assert.Equal("Quest_Sto_N_001_B_001", Locator.Instance.Message.GetNameOrDefault("Quest_Sto_N_001_B_001"));
			Assert.NotNull(Locator.Instance.Enemy.GetOrDefaultMaster(stage.Enemies.First()));
		}

		[Fact]
		public void DeserializerTurnsLabelsIntoValues()
		{
			// Each label maps to one enum value. The label 不明 yields Battle.
			Assert.Equal(QuestType.Skit, Deserializer.ToQuestType("スキット"));
			Assert.Equal(QuestType.Battle, Deserializer.ToQuestType("不明"));
			Assert.Equal(QuestDifficulty.Hard, Deserializer.ToDifficulty("ハード"));
			Assert.Equal(QuestCategory.Recollection, Deserializer.ToQuestCategory("追憶"));
			// The integer 3 maps to the rarity whose value is 2.
			Assert.Equal(2, (int)Deserializer.ToCharacterRarity(3));
			Assert.Equal(DayOfWeek.Friday, Deserializer.ToDayOfWeek("金曜日"));
			// An empty day label gives null, and text that does not parse as a date also gives
			// null rather than throwing.
			Assert.Null(Deserializer.ToDayOfWeek(""));
			Assert.Null(Deserializer.ToNullableDateTime("いつか"));
			Assert.Equal(TimeSpan.FromMinutes(90), Deserializer.ToNullableTimeSpan("01:30:00"));
		}

		[Fact]
		public void ExperiencePointsFollowTheCoefficients()
		{
			var character = new Exp.BaseCoefficientSettingHolder("exp");
			// One row with rq 2 and i 1.5. The same holder stands in for both coefficient holders
			// of the bundle.
			character.Add("exp", "[{\"rq\":2,\"i\":1.5}]");
			var bundle = new Exp.SettingHolderBundle(character, character, new Exp.SkillCardSettingHolder("card"), new Exp.SkillCardBonusCoefSettingHolder("bonus"));

			// ceil((rq * lv + 3) * (lv * i) + rq)
			Assert.Equal(10, bundle.CalculateNeedCharacterExperiencePoint(1));
			// At level 2: (2*2+3)*(2*1.5)+2 = 7*3+2 = 23. At level 1: (2+3)*1.5+2 = 9.5, which
			// rounds up to 10.
			Assert.Equal(23, bundle.CalculateNeedCharacterExperiencePoint(2));
			// The total needed to reach a level sums the steps below it: level 1 needs 0, and
			// level 3 needs 10+23 = 33.
			Assert.Equal(0, bundle.CalculateTotalCharacterExperiencePoint(1));
			Assert.Equal(33, bundle.CalculateTotalCharacterExperiencePoint(3));
			// 32 points fall short of the 33 needed for level 3, so the level is 2; 33 reaches 3.
			Assert.Equal(2, bundle.CalculateGiveExpCharacterLevel(32));
			Assert.Equal(3, bundle.CalculateGiveExpCharacterLevel(33));
		}

		[Fact]
		public void ChaptersArePlayableOnlyOnTheirScheduledDays()
		{
			string[] days = { "日曜日", "月曜日", "火曜日", "水曜日", "木曜日", "金曜日", "土曜日" };
			// The array runs Sunday first because DayOfWeek numbers Sunday 0. (today + 1) % 7
			// wraps Saturday (6) to Sunday (0).
			var today = (int)TimeSynchronizer.Now.DayOfWeek;
			var schedule = new Quest.ScheduleSettingHolder("schedule");
			schedule.Add("schedule", "[" +
				"{\"chapterId\":\"today\",\"startAt\":\"\",\"endAt\":\"\",\"day\":\"" + days[today] + "\",\"startTimeAt\":\"\",\"endTimeAt\":\"\"}," +
				"{\"chapterId\":\"tomorrow\",\"startAt\":\"\",\"endAt\":\"\",\"day\":\"" + days[(today + 1) % 7] + "\",\"startTimeAt\":\"\",\"endTimeAt\":\"\"}]");
			// Only the schedule holder has rows; the quest, drop and iteration holders are left
			// empty.
			var quests = new Quest.SettingHolderBundle(new Quest.MasterSettingHolder("quest"), schedule, new Quest.DropPickupRewardSettingHolder("drop"), new Quest.IterationRewardSettingHolder("iteration"));

			Assert.True(quests.CanPlayChapterOnSchedule(new QuestChapterID("today")));
			Assert.False(quests.CanPlayChapterOnSchedule(new QuestChapterID("tomorrow")));
			// "always" has no schedule row at all and is still playable: a chapter without a
			// schedule is not restricted.
			Assert.True(quests.CanPlayChapterOnSchedule(new QuestChapterID("always")));
			// With empty startAt and endAt the row is in season on any date.
			Assert.True(schedule.Get(new QuestChapterID("today")).Single().IsInSeasonDate(DateTime.Now));
		}

		/// <summary>
		/// Word hash used by the word filter tests: each character is folded in as hash*257 + c,
		/// wrapping in uint on overflow.
		/// </summary>
		static uint Hash(string word)
		{
			uint hash = 0;
			foreach (var c in word) hash = hash * 257 + c;
			return hash;
		}

		[Fact]
		public void WordFilterFindsNgWordsAfterSafeWordsAreMasked()
		{
			var ng = new NgWordSettingHolder("ng");
			ng.Add("ng", "[{\"size\":2,\"words\":[" + Hash("バカ") + "]}]");
			var safe = new SafeWordSettingHolder("ok");
			// Safe words are stored by length. The four-character entry holds the hash of バカンス.
			safe.Add("ok", "[{\"size\":3,\"words\":[" + Hash("バカンス") / 1 + "]},{\"size\":4,\"words\":[" + Hash("バカンス") + "]}]");
			var filter = new WordFilter(ng, safe);

			// The NG entry of size 2 holds the hash of バカ, so text containing that word is found.
			Assert.True(filter.Contains("この、バカ"));
			// The NG word is stored in katakana, yet the hiragana spelling is also expected to be
			// found.
			Assert.True(filter.Contains("ばか"));
			// バカンス contains バカ, but it is a safe word and is masked first, so the text is not
			// flagged.
			Assert.False(filter.Contains("バカンスへ行く"));
			Assert.False(filter.Contains("こんにちは"));
		}

		[Fact]
		public void EnchantsApplyInTheirCategoryOrder()
		{
			var order = new Generic.Enchant.ApplyOrderSettingHolder("order");
			// The row for a category name that does not exist in the enum is in the data alongside
			// the valid rows.
			order.Add("order", "[{\"enchantCategory\":\"Stun\",\"number\":1},{\"enchantCategory\":\"DefenseUp\",\"number\":2},{\"enchantCategory\":\"NoSuchCategory\",\"number\":0}]");

			Assert.Equal(1, order.GetSortOrder(EnchantCategory.Stun));
			Assert.Equal(2, order.GetSortOrder(EnchantCategory.DefenseUp));
			// Barrier has no row, so it sorts with int.MaxValue, after every listed category.
			Assert.Equal(int.MaxValue, order.GetSortOrder(EnchantCategory.Barrier));
		}
	}
}
