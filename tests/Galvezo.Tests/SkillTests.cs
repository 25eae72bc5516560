using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Galvezo.Battle;
using Galvezo.Battle.Skill;
using Galvezo.Character.Status;
using Galvezo.Scene.Action;
using Galvezo.Scene.Action.AutoBattle;
using Galvezo.Server;
using Galvezo.Status;
using SolteRex;
using UniRx;
using UnityEngine;
using Xunit;
using Rpc = Galvezo.Network.Rpc;

namespace Galvezo.Tests
{
	public class SkillTests
	{
		static void Await(IObservable<Unit> load)
		{
			bool done = false;
			load.Subscribe(_ => done = true, () => done = true);
			World.Run(() => done, 60f);
		}

		// The master data a battle and the status screens need, loaded by the game's Locator from the cache stand-in.
		static Locator LoadMasterData()
		{
			World.Start();
			Await(new Api.GetSystemGuideRequest().Send());
			Await(Locator.Instance.LoadForTitle());
			Await(Locator.Instance.LoadForLobby());
			Await(Locator.Instance.LoadForAction());
			Await(Locator.Instance.SettingLoader.RegisterSkillCard("Card_Gon_0001").RegisterSkill(new[] { new SkillID("Skill_Gon_5010_010") }).StartLoadAsync());
			return Locator.Instance;
		}

		// A skill master file of the cache stand-in, edited for the case and renamed to id.
		static SkillSetting Skill(Galvezo.Generic.Skill.SettingHolder holder, string id, Func<string, string> edit)
		{
			var text = File.ReadAllText(Path.Combine(StandIns.DataPath, "settings", "skill", "master_skills_Skill_Gon_5010_010.json"));
			holder.Add(id, edit(text).Replace("Skill_Gon_5010_010", id));
			return holder.GetOrDefault(new SkillID(id));
		}

		// An enchant master record as the cache stand-in serves them.
		static string Enchant(string id, string category, string values, bool inBattle = false)
		{
			return "{\"id\":\"" + id + "\",\"icon\":\"\",\"enchantCategory\":\"" + category + "\",\"enchantType\":\"0\",\"effectType\":\"0\",\"resourceId\":\"\",\"disappearResourceId\":\"\"," +
				"\"disappearPlayTime\":0.0,\"inBattle\":" + (inBattle ? "true" : "false") + ",\"overwriteLevel\":1,\"overwriteGroup\":\"\",\"ignoringResistance\":false,\"allowedDuplication\":false,\"resistanceGroup\":\"\",\"values\":[" + values + "]}";
		}

		static SkillCharacter Character(out CharacterState state, out CharacterStatus status)
		{
			var controller = new GameObject("Chr_Gon_5010").AddComponent<Galvezo.Character.Avatar.Controller>();
			state = new CharacterState();
			status = new CharacterStatus();
			return new SkillCharacter(controller, state, status, IdentificationFriendOrFoe.A, true);
		}

		// The motion-end notifier of a waza: each motion of the timeline reports its end to it.
		class Ends : IObserver<Unit>
		{
			public readonly List<float> Times = new List<float>();
			public void OnNext(Unit value) { Times.Add(Time.time); }
			public void OnError(Exception error) { }
			public void OnCompleted() { }
		}

		[Fact]
		public void SkillTimelineRunsItsDirectionsInOrderAndFinishes()
		{
			World.Start();
			Engine.FixedDeltaTime = 0.02f;
			const string motion = "{{\"directionId\":\"Skill_Gon_5010_010_{0}\",\"startTime\":0.0,\"playTime\":0.1,\"motionName\":\"{0}\",\"playSpeed\":1.0,\"transitionTime\":0.0,\"shiftStartTime\":0.0}},";
			var skill = Skill(new Galvezo.Generic.Skill.SettingHolder("skill"), "Skill_Test_Timeline",
				t => t.Replace("\"skillMotions\": [", "\"skillMotions\": [" + string.Format(motion, "F") + string.Format(motion, "A")));
			var battle = new BattleBroadcaster(new GameObject("Battle"));
			CharacterState state;
			CharacterStatus status;
			var invoker = Character(out state, out status);

			var motions = new Ends();
			var attack = new Subject<Unit>();
			float unbound = 0f;
			attack.Subscribe(_ => unbound = Time.time);
			Func<SkillInstanceID, Broadcaster> launch = id =>
			{
				var broadcaster = battle.SkillBroadcasterList.CreateItem(id);
				var updatable = new ServiceUpdatable(battle.Updatable, Time.time);
				battle.SkillServiceUpdatableList.Add(id, updatable);
				WazaStarter.Launch(id, broadcaster, invoker, new SkillInformation(SkillTrigger.Direct, PlayerSkillType.Active, false), skill.Timeline,
					attack, new Subject<Unit>(), motions, updatable, battle.SkillActionBroadcasterList, invoker);
				return broadcaster;
			};

			bool finished = false;
			launch(new SkillInstanceID("waza-1")).OnDisused = () => finished = true;
			Assert.True(state.IsMoveBinding);
			World.Run(() => finished, 5f);

			// anticipation 0.1 s, timeline 0.5 s, follow-through 0.2 s: each direction's motion starts when the one before is over
			Assert.Equal(3, motions.Times.Count);
			Assert.InRange(motions.Times[0], 0.1f, 0.2f);
			Assert.InRange(motions.Times[1], 0.6f, 0.7f);
			Assert.InRange(motions.Times[2], 0.7f, 0.8f);
			Assert.InRange(unbound, 0.8f, 0.9f);
			Assert.False(state.IsMoveBinding);

			// a cancelled waza lets the character go at once
			launch(new SkillInstanceID("waza-2"));
			Engine.RunFrames(2);
			Assert.True(state.IsMoveBinding);
			battle.CancelSkill(new SkillInstanceID("waza-2"), SkillCancelReason.SceneRemovement);
			Assert.False(state.IsMoveBinding);
		}

		[Fact]
		public void EnchantStartsAndEndsAtItsTime()
		{
			World.Start();
			Engine.FixedDeltaTime = 0.02f;
			var enchants = new Galvezo.Generic.Enchant.MasterSettingHolder("enchant");
			enchants.Add("enchant", "[" + Enchant("Stun", "Stun", "0.3") + "," + Enchant("TimeLimit", "TimeLimit", "") + "]");
			var battle = new BattleBroadcaster(new GameObject("Battle"));
			CharacterState state;
			CharacterStatus status;
			var character = Character(out state, out status);
			Func<string, Broadcaster> activate = id =>
			{
				var broadcaster = battle.EnchantBroadcasterList.CreateItem(new EnchantInstanceID(id));
				var startedAt = Time.time;
				new Galvezo.Battle.Enchant.Launcher(new Galvezo.Battle.Enchant.Launcher.Paramater
				{
					Broadcaster = broadcaster, Controller = character.Controller, CharacterStatus = status, CharacterState = state,
					Setting = enchants.GetOrDefault(new EnchantID(id)), Updatable = battle.Updatable.Select(_ => TimeSpan.FromSeconds(Time.time - startedAt)),
					OwnerId = "player", CharacterId = new CharacterInstanceId("1"),
				});
				return broadcaster;
			};

			bool ended = false;
			activate("Stun").OnDisused = () => ended = true;
			Assert.True(state.IsMoveBinding && state.IsWazaBinding);
			World.Run(() => ended, 5f);
			Assert.InRange(Time.time, 0.3f, 0.4f);
			Assert.False(state.IsMoveBinding || state.IsWazaBinding);

			// an enchant without a time of its own ends when the server inactivates it
			var timeLimit = activate("TimeLimit");
			Assert.True(status.Enhance.Enabled.Value);
			timeLimit.Broadcast<Galvezo.Battle.Enchant.IEnchantService>(s => s.Cancel());
			Assert.False(status.Enhance.Enabled.Value);
		}

		[Fact]
		public void ImmunityStoppedDuringAHitFlashLeavesTheModelItsOwnColor()
		{
			World.Start();
			var prefab = new GameObject("Chr_Gon_5010");
			var material = new Material(Shader.Find("Toon"));
			material.SetColor("_Add_color", Color.black);
			material.SetColor("_Blend_outline_color", Color.black);
			Galvezo.Host.Scenes.Set(prefab.AddComponent<MeshRenderer>(), "shared", new[] { material });	// as the model file gives it
			var model = new Galvezo.Character.Model.SkinnedModel();
			model.SetBaseModel(prefab, null);

			var immune = new ImmuneEffect();
			immune.SetTarget(model);
			immune.Start(TimeSpan.FromSeconds(3));
			Galvezo.Character.Effect.ModelLightEmitter.EmitCharacterModel(model, TimeSpan.FromSeconds(0.1), Color.red);	// a hit's flash
			immune.Stop();
			World.Run(() => { Galvezo.Character.Effect.ModelLightEmitter.Update(); return Time.time > 0.2f; });
			Assert.Equal(Color.black, model.GetRenderers()[0].materials[0].GetColor(Shader.PropertyToID("_Add_color")));
		}

		[Fact]
		public void StatusAndCombatPowerFollowTheMasterData()
		{
			var locator = LoadMasterData();

			// Chr_Gon_5010 grows from 1000 HP at level 1 to 5000 at level 50 (growth coefficient 100 over 49 levels); awakening adds a share of the maximum
			var first = StatusCalculator.CalculateCharacterStatus("Chr_Gon_5010", 1, 0);
			Assert.Equal(new long[] { 1000, 100, 100, 50 }, new long[] { first.hp, first.ap, first.atk, first.def });
			Assert.Equal(3041, StatusCalculator.CalculateCharacterStatus("Chr_Gon_5010", 26, 0).hp);
			Assert.Equal(5000, StatusCalculator.CalculateCharacterStatus("Chr_Gon_5010", 50, 0).hp);
			Assert.Equal(5003, StatusCalculator.CalculateCharacterStatus("Chr_Gon_5010", 50, 1).hp);

			// a card lerps between its base and its maximum up to the card level limit (50)
			var card = new Rpc.SkillCard { MasterSkillCardId = "Card_Gon_0001", CurrentLevel = 25, SkillCurrentLevel = 1 };
			Assert.Equal(296, StatusCalculator.CalculateSkillCardStatus(card).hp);

			// gokui points of the character and its cards activate masteries at their thresholds
			var gon = locator.Character.GetOrDefaultMaster("Chr_Gon_5010");
			var points = GokuiCalculator.CalculatePoint(gon, new[] { locator.SkillCard.GetOrDefault(new SkillCardId("Card_Gon_0001")) });
			Assert.Equal(new[] { 15, 10, 10 }, points.Values.Select(p => p.Value).ToArray());
			Assert.True(points.Keys.First().Pickup);
			var gokui = locator.Gokui.GetOrDefault(new GokuiId("Gokui_01"));
			Assert.Null(GokuiCalculator.GetActivatedMastery(gokui, new GokuiPoint(9)));
			Assert.Equal("Mastery_Gokui", GokuiCalculator.GetActivatedMastery(gokui, new GokuiPoint(10)).Value);
			Assert.Equal(new[] { "Mastery_Chr_Gon_5010", "Mastery_Gokui", "Mastery_Gokui", "Mastery_Gokui" },
				GokuiCalculator.CalculateActivatedMastery(gon, Enumerable.Empty<SkillCardSetting>()).Select(m => m.Value).ToArray());

			// combat power: status sum (5000+300+500+250+10+5+0.05+5 and the card's 130) x (100 + 4 masteries + skill level coefficients 1 + 1) %
			var character = new Rpc.Character
			{
				MasterId = "Chr_Gon_5010", AwakenLevel = 0,
				Status = new Rpc.CharacterStatus { Hp = 5000, MaxAuraPoint = 300, Attack = 500, Defense = 250, HpRecoveryAmountByWaiting = 10, AuraRecoveryAmountByAttack = 5, CriticalRate = 0.05f, MovingSpeed = 5f },
			};
			card.CurrentLevel = 1;
			Assert.Equal(6573, StatusCalculator.CalculateTotalCombatPower(character, new[] { card }));
		}

		[Fact]
		public void EnchantsRaiseTheStatusByValueOrPercentage()
		{
			var enchants = new Galvezo.Generic.Enchant.MasterSettingHolder("enchant");
			enchants.Add("enchant", "[" + string.Join(",", Enchant("Hp%", "HitPointPositiveBasic", "10.0,true"), Enchant("Atk", "AttackPositiveBasic", "20.0,false"),
				Enchant("Atk%", "AttackPositiveBasic", "10.0,true"), Enchant("Def", "DefencePositiveBasic", "20.0,false", true), Enchant("Up", "AttackUp", "10.0,true")) + "]");
			var status = new EnchantedCommonStatus(new CommonStatus { hp = 1000, atk = 100, def = 50, movingSpeed = 5f });

			foreach (var id in new[] { "Hp%", "Atk", "Atk%", "Def", "Up" })
				status.Calculate(enchants.GetOrDefault(new EnchantID(id)));
			var value = status.GetValue();

			// percentages first, then the added values; enchants that attach in battle, and other categories, leave the status alone
			Assert.Equal(1100, value.hp);
			Assert.Equal(130, value.atk);
			Assert.Equal(50, value.def);
			Assert.Equal(5f, value.movingSpeed);
		}

		[Fact]
		public void AuraAndCooldownLerpOverTheFiveSkillLevels()
		{
			var skill = Skill(new Galvezo.Generic.Skill.SettingHolder("skill"), "Skill_Test_Levels", t => t
				.Replace("\"cooldownTime\": 0.0, \"cooldownTimeMaximal\": 0.0", "\"cooldownTime\": 10.0, \"cooldownTimeMaximal\": 6.0")
				.Replace("\"auraMaximal\": 100", "\"auraMaximal\": 60"));

			Assert.Equal(new[] { 100, 90, 80, 70, 60 }, Enumerable.Range(1, 5).Select(l => SkillParameterCalcurator.CalculateAura(skill.Timeline, l)).ToArray());
			Assert.Equal(new[] { 10f, 9f, 8f, 7f, 6f }, Enumerable.Range(1, 5).Select(l => SkillParameterCalcurator.CalculateCooldown(skill, l)).ToArray());
		}

		[Fact]
		public void AutoBattleDrawsSkillsByTheirWeights()
		{
			var locator = LoadMasterData();
			var general = File.ReadAllText(Directory.GetFiles(Path.Combine(StandIns.DataPath, "settings", "general_setting")).Single());
			try
			{
				locator.General.Add("general", general.Replace("\"SkillWeight\": 10", "\"SkillWeight\": 2").Replace("\"SkillTotalWeight\": 100", "\"SkillTotalWeight\": 2"));
				var heal = Skill(locator.Skill, "Skill_Test_Heal", t => t.Replace("\"category\": \"0\"", "\"category\": \"1\""));
				var selector = new SkillSelector(new Dictionary<PlayerSkillType, SkillID>
				{
					{ PlayerSkillType.Special, new SkillID("Skill_Gon_5010_010") },
					{ PlayerSkillType.Flick, heal.ID },
				});

				// only the invokable types are drawn; a heal skill waits out the start of the battle
				Assert.Equal(PlayerSkillType.Normal, selector.LotSkill(new List<PlayerSkillType>()).Item1);
				Assert.Equal(PlayerSkillType.Normal, selector.LotSkill(new List<PlayerSkillType> { PlayerSkillType.Flick }).Item1);
				var special = new List<PlayerSkillType> { PlayerSkillType.Special };
				Assert.Equal("Skill_Gon_5010_010", selector.LotSkill(special).Item2.Value);

				// a skill drawn lately weighs half, so the normal attack gets its share
				var draws = Enumerable.Range(0, 64).Select(_ => selector.LotSkill(special).Item1).ToList();
				Assert.Contains(PlayerSkillType.Normal, draws);
				Assert.Contains(PlayerSkillType.Special, draws);
			}
			finally
			{
				locator.General.Add("general", general);
			}
		}

		[Fact]
		public void TeamsAreFriendsByTheirRelation()
		{
			Assert.True(RelationEvaluater.IsRelated(IdentificationFriendOrFoe.A, IdentificationFriendOrFoe.A));
			Assert.True(RelationEvaluater.IsRelated(IdentificationFriendOrFoe.D, IdentificationFriendOrFoe.A));
			Assert.True(RelationEvaluater.IsRelated(IdentificationFriendOrFoe.B, IdentificationFriendOrFoe.B));
			Assert.False(RelationEvaluater.IsRelated(IdentificationFriendOrFoe.B, IdentificationFriendOrFoe.C));
			Assert.True(RelationEvaluater.IsRelated(IdentificationFriendOrFoe.D, IdentificationFriendOrFoe.D));
			Assert.False(RelationEvaluater.IsRelated(IdentificationFriendOrFoe.NotClassified, IdentificationFriendOrFoe.A));
		}
	}
}
