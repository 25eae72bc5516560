/*
 * Unit checks for small helpers that need little or no engine. They cover the broadcaster's
 * subscriber list and its disuse callback, the fixed-size develop string builder, and the ToTimer
 * and clamping reactive-property extensions. They also cover Unix and server time conversion, and
 * values in SceneShared and saved PlayerPrefs dictionaries that must last through a scene load.
 */
using System;
using System.Collections.Generic;
using Galvezo.PubSub.Broadcast;
using Galvezo.UniRxExtension;
using Galvezo.Utility;
using UniRx;
using UnityEngine;
using Xunit;

namespace Galvezo.Tests
{
	public class UtilityTests
	{
		interface IListener { void Hear(string s); }
		/// <summary>
		/// Records each heard string in order, so the test can compare whole lists.
		/// </summary>
		class Listener : IListener { public List<string> Heard = new List<string>(); public void Hear(string s) { Heard.Add(s); } }

		[Fact]
		public void BroadcastReachesSubscribersOfTheTypeUntilTheyLeave()
		{
			var broadcaster = new Galvezo.Battle.Broadcaster();
			bool disused = false;
			broadcaster.OnDisused = () => disused = true;
			var a = new Listener();
			var b = new Listener();
			Assert.True(broadcaster.Subscribe(a));
			// Subscribing the same object a second time returns false.
			Assert.False(broadcaster.Subscribe(a));
			broadcaster.Subscribe(b);
			// A subscriber of another type gets no IListener broadcast, and it keeps the
			// broadcaster in use after both listeners leave, so OnDisused fires only once it is
			// removed.
			broadcaster.Subscribe("not a listener");

			broadcaster.Broadcast<IListener>(l => l.Hear("one"));
			broadcaster.Unsubscribe(a);
			broadcaster.Broadcast<IListener>(l => l.Hear("two"));

			Assert.Equal(new[] { "one" }, a.Heard);
			Assert.Equal(new[] { "one", "two" }, b.Heard);
			broadcaster.Unsubscribe(b);
			Assert.False(disused);
			broadcaster.Unsubscribe("not a listener");
			Assert.True(disused);
		}

		[Fact]
		public void DevelopStringBuilderWritesIntoItsFixedBuffer()
		{
			var builder = new Galvezo.Utility.Develop.StringBuilder(12);
			builder.Append(-305);
			builder.Append(' ');
			builder.Append(0);
			// The capacity is 12: "-305" takes 4, the space 1 and "0" 1, which leaves 6, so only
			// "abcdef" of the ten letters fits and the buffer is full.
			builder.Append("abcdefghij");
			Assert.Equal("-305 0abcdef", builder.ToString());
			Assert.False(builder.HasCapacity);
			builder.Clear();
			Assert.Equal(string.Empty, builder.ToString());
		}

		[Fact]
		public void ReactiveExtensionsFireAtTheirDueValue()
		{
			var spans = new Subject<TimeSpan>();
			var fired = new List<TimeSpan>();
			bool completed = false;
			// ToTimer emits the first span past 3 seconds and then completes: 1 second is ignored,
			// 4 fires, and 5 arrives after completion.
			spans.ToTimer(TimeSpan.FromSeconds(3)).Subscribe(fired.Add, () => completed = true);
			spans.OnNext(TimeSpan.FromSeconds(1));
			spans.OnNext(TimeSpan.FromSeconds(4));
			spans.OnNext(TimeSpan.FromSeconds(5));
			Assert.Equal(new[] { TimeSpan.FromSeconds(4) }, fired);
			Assert.True(completed);

			var none = new Subject<TimeSpan>();
			Exception error = null;
			completed = false;
			none.ToTimer(TimeSpan.FromSeconds(3)).Subscribe(_ => { }, e => error = e, () => completed = true);
			// A source that completes before any span passes 3 seconds ends without an error.
			none.OnCompleted();
			Assert.Null(error);

			// The selector runs on each set value, so 25 is stored as Math.Min(25, 10), which is
			// 10.
			var property = new SelectableIntReactiveProperty(v => Math.Min(v, 10));
			property.Value = 25;
			Assert.Equal(10, property.Value);
		}

		[Fact]
		public void TimeCalculatorConvertsUnixTimeAndServerTimeInJapan()
		{
			var utc = new DateTime(2020, 1, 2, 3, 4, 5, DateTimeKind.Utc);
			long unix = TimeCalculator.ToUnixTime(utc);
			// The expected value is 18263 days of 86400 seconds, plus 11045 seconds for 03:04:05.
			Assert.Equal(1577934245L, unix);
			Assert.Equal(utc, TimeCalculator.FromUnixTime(unix));
			// Server time is nine hours ahead of UTC, so 03:04:05 becomes 12:04:05, with the kind
			// left unspecified.
			Assert.Equal(new DateTime(2020, 1, 2, 12, 4, 5), TimeCalculator.ConvertApiServerTime(unix));
		}

		[Fact]
		public void SharedValuesAndSavedDictionariesOutliveASceneLoad()
		{
			Engine.Reset();
			PlayerPrefsExtension.SetDictionary("quests", new Dictionary<int, string> { { 1, "first" }, { 2, "second" } });
			SceneShared.Instance.Set(SceneSharedKey.SelectingQuestID, 42);
			UnityEngine.SceneManagement.SceneManager.LoadScene("Title");
			// One frame lets the scene load take effect before the reads.
			Engine.Frame();

			Assert.Equal(42, SceneShared.Instance.Get<int>(SceneSharedKey.SelectingQuestID));
			Assert.Equal("second", PlayerPrefsExtension.GetDictionary<int, string>("quests")[2]);
			// A key that was never saved gives an empty dictionary, not null.
			Assert.Empty(PlayerPrefsExtension.GetDictionary<int, string>("missing"));
		}
	}
}
