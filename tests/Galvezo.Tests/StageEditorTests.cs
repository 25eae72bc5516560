using System.Collections.Generic;
using System.Linq;
using Galvezo.Host;
using Galvezo.Scene.Action;
using Galvezo.StageEditor.MapObject;
using Galvezo.StageEditor.MapObject.Controller;
using Galvezo.StageEditor.MapObject.Model;
using Galvezo.Viewer;
using MiniJSON;
using SolteRex;
using SolteRex.Action;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Galvezo.Tests
{
	public class StageEditorTests
	{
		/// <summary>
		/// Each role gets a GameObject of its own, moved along x only.
		/// </summary>
		static T Role<T>(string name, float x) where T : RoleBase
		{
			var go = new GameObject(name);
			go.transform.position = new Vector3(x, 0f, 0f);
			return go.AddComponent<T>();
		}

		/// <summary>
		/// Adds the targets to the role's private event listener as given, duplicates and the role
		/// itself included, and leaves the boxing to deal with them.
		/// </summary>
		static void Listen(TriggerRoleBase role, params RoleBase[] targets)
		{
			Scenes.Get<EventListener>(role, "eventListener").triggerList.AddRange(targets);
		}

		static Dictionary<string, object> Dict(object o) { return (Dictionary<string, object>)o; }

		// MiniJSON reads whole numbers as long and others as double.
		static double Num(object o) { return System.Convert.ToDouble(o); }

		/// <summary>
		/// The parameter block of the boxed role with this role's id. First throws when no boxed
		/// role has that id.
		/// </summary>
		static Dictionary<string, object> Parameter(List<object> roles, RoleBase role)
		{
			return Dict(Dict(roles.First(r => (string)Dict(r)["id"] == role.GetId()))["parameter"]);
		}

		[Fact]
		public void StageOfRolesBoxesIntoStageDataWithRoleNamesValuesAndTransitions()
		{
			Engine.Reset();
			var spawner = Role<Spawner>("Spawner", 10f);
			var timer = Role<Galvezo.StageEditor.MapObject.Controller.Timer>("Timer", 0f);
			var counter = Role<TriggerCounter>("TriggerCounter", 0f);
			var hub = Role<TriggerHub>("TriggerHub", 0f);
			var sensor = Role<AreaSensor>("AreaSensor", 0f);
			var condition = Role<ConditionTrigger>("ConditionTrigger", 0f);
			var telop = Role<Telop>("Telop", 0f);

			var element = new SpawnerElement { enemyId = "Enemy_Ant_001", enemyCount = 2 };
			element.areaPoints.Add(new Pointing { radius = 3f });
			element.areaPoints[0].transform.position = new Vector3(1f, 0f, 2f);
			element.waveFinishListener.triggerList.Add(timer);
			spawner.waveSettingList.Add(new SpawnerElements(new List<SpawnerElement> { element }));
			Scenes.Set(timer, "countTime", 30f);
			Scenes.Set(timer, "display", true);
			// The counter is listed twice, but the expected timer transition below names it once.
			Listen(timer, counter, counter);
			Scenes.Set(counter, "triggerCount", 3);
			Listen(counter, hub);
			Listen(hub, telop);
			Scenes.Set(sensor, "condition", AreaSensor.DetectCondition.Exiting);
			Scenes.Set(sensor, "targetSpawner", spawner);
			Scenes.Get<CircularDomain>(sensor, "circle").radius = 5f;
			// The sensor also listens to itself, but its expected transition names only the
			// condition trigger.
			Listen(sensor, sensor, condition);
			condition.operatorType = ConditionTriggerOperator.Or;
			condition.activeObjectExpressionList.Add(new ActiveObjectConditionTriggerExpression { targetObject = timer });
			// This expression has no target object, and the boxed condition list below holds only
			// the two that have one.
			condition.activeObjectExpressionList.Add(new ActiveObjectConditionTriggerExpression());
			condition.inactiveObjectExpressionList.Add(new InactiveObjectConditionTriggerExpression { targetObject = spawner });
			condition.trueListener.triggerList.Add(telop);
			Scenes.Set(telop, "telopCategory", TelopCategory.Lower);
			Scenes.Set(telop, "messageList", new List<string> { "Msg_1", "Msg_2" });

			// The stage file as the map editor writes it: the boxed roles, their transitions, and the resources they name.
			var all = new RoleBase[] { spawner, timer, counter, hub, sensor, condition, telop };
			var text = Json.Serialize(new Dictionary<string, object>
			{
				{ "roles", all.Select(r => r.Boxing()).ToList() },
				{ "transitions", all.Select(r => r.BoxingTransitions()).Where(t => t != null).SelectMany(t => t).Where(t => t != null).ToList() },
				{ "enemies", spawner.waveSettingList.SelectMany(w => w.elements).Select(e => (object)e.enemyId).ToList() },
			});

			// The resource reader takes the enemy ids from the same text.
			Assert.Equal(new[] { "Enemy_Ant_001" }, new StageResourceSerializer().Deserialize(text).Enemies);
			var stage = Dict(Json.Deserialize(text));
			var roles = (List<object>)stage["roles"];
			// Type names are in the order the roles were boxed, spelled as the boxing writes them;
			// their casing differs and is part of the format.
			Assert.Equal(new[] { "spawner", "timer", "triggerCounter", "triggerHub", "MapControllerAreaSensor", "ConditionTrigger", "telop" },
				roles.Select(r => (string)Dict(r)["type"]));

			var wave = Dict(((List<object>)((List<object>)Parameter(roles, spawner)["wave"])[0])[0]);
			// MiniJSON reads whole numbers back as long, hence 2L and 0L.
			Assert.Equal(new object[] { "Enemy_Ant_001", 2L, 0L }, new[] { wave["enemyId"], wave["enemyCount"], wave["index"] });
			var area = Dict(((List<object>)wave["area"])[0]);
			// The area point was placed at x 1 and the spawner sits at x 10. The boxed position
			// reads 11, so the spawner's x is added.
			Assert.Equal(new[] { 11.0, 0.0, 2.0 }, ((List<object>)Dict(area["transform"])["position"]).Select(Num));
			Assert.Equal(30.0, Num(Parameter(roles, timer)["countTime"]));
			Assert.Equal(true, Parameter(roles, timer)["display"]);
			Assert.Equal(3L, Parameter(roles, counter)["triggerCount"]);
			var sensed = Parameter(roles, sensor);
			// The Exiting condition is stored as a number, and the target spawner as its id.
			Assert.Equal(new object[] { 1L, 1L, spawner.GetId(), 5.0 }, new[] { sensed["condition"], sensed["number"], sensed["spawner"], Num(Dict(sensed["domain"])["radius"]) });
			var conditions = Parameter(roles, condition);
			Assert.Equal("Or", conditions["operatorType"]);
			Assert.Equal(new[] { "active:" + timer.GetId(), "inactive:" + spawner.GetId() },
				((List<object>)conditions["conditionList"]).Select(c => Dict(c)["conditionType"] + ":" + Dict(c)["targetObjectId"]));
			var telopped = Parameter(roles, telop);
			// With no custom timing, the flag boxes as false and the triggerTiming key is left
			// out.
			Assert.Equal(new object[] { "Lower", "Msg_1", "Msg_2", false }, new[] { telopped["telopCategory"], ((List<object>)telopped["messageList"])[0], ((List<object>)telopped["messageList"])[1], telopped["triggerTimingCustomize"] });
			Assert.False(telopped.ContainsKey("triggerTiming"));

			// Transitions are keyed by event name. ToDictionary throws on a repeated event, so
			// each event must appear once.
			var transitions = ((List<object>)stage["transitions"]).Select(Dict).ToDictionary(t => (string)t["event"], t => string.Join(",", (List<object>)t["trigger"]));
			Assert.Equal(new Dictionary<string, string>
			{
				{ spawner.GetId() + "/wave-finish1-1", timer.GetId() },
				{ timer.GetId() + "/timer", counter.GetId() },
				{ counter.GetId() + "/trigger-counter", hub.GetId() },
				{ hub.GetId() + "/trigger-hub", telop.GetId() },
				{ sensor.GetId() + "/detection", condition.GetId() },
				{ condition.GetId() + "/condition-trigger-with-true", telop.GetId() },
			}, transitions);
		}

		[Fact]
		public void PresentationCameraMovingListBoxesInOrderWithItsTransitions()
		{
			Engine.Reset();
			var camera = Role<PresentationCamera>("PresentationCamera", 0f);
			var telop = Role<Telop>("Telop", 0f);
			for (var i = 0; i < 3; i++)
			{
				// Each step's values follow i: stayTime i, duration i + 0.5 (0.5, 1.5, 2.5), and
				// the tween type with ordinal i.
				var moving = new Galvezo.StageEditor.MapObject.Model.PresentationCameraMoving { transform = new ObjectTransformWithoutScale(), stayTime = i, duration = i + 0.5f, tweenType = (PresentationCameraTweenType)i };
				moving.transform.position = new Vector3(i, 1f, 0f);
				camera.movingList.Add(moving);
			}
			// Only the second step gets a listener. Its event below is named finish2, one more
			// than its index.
			camera.movingList[1].listener.triggerList.Add(telop);

			var boxed = Dict(Json.Deserialize(Json.Serialize(camera.Boxing())));
			Assert.Equal("PresentationCamera", boxed["type"]);
			var movings = ((List<object>)Dict(boxed["parameter"])["movingList"]).Select(Dict).ToList();
			Assert.Equal(new object[] { "Linear", "strongEaseInOut", "strongEaseInOut2" }, movings.Select(m => m["tweenType"]));
			Assert.Equal(new[] { 0.0, 1.0, 2.0 }, movings.Select(m => Num(((List<object>)Dict(m["transform"])["position"])[0])));
			Assert.Equal(new[] { 0.5, 1.5, 2.5 }, movings.Select(m => Num(m["duration"])));
			// Single fails unless exactly one transition is boxed, so steps with no listener must
			// add none.
			var transition = Dict(camera.BoxingTransitions().Single());
			Assert.Equal(camera.GetId() + "/presentation-camera-finish2", transition["event"]);
		}

		// The animator controller a character's motion plays now: the input its cross-fade mixer switched to last.
		static string Playing(Galvezo.Character.Animation.Motion motion)
		{
			// This reads private fields by name, so a renamed field breaks the lookup rather than
			// the assertion.
			var player = Scenes.Get<object>(motion, "player");
			var inputs = Scenes.Get<System.Collections.IList>(Scenes.Get<object>(Scenes.Get<object>(player, "mixer"), "node"), "inputs");
			return ((Object)Scenes.Get<object>(inputs[Scenes.Get<int>(player, "currentPort")], "asset")).name;
		}

		// The cue SoundManager last started for game sounds.
		static string GameSe()
		{
			// The players are keyed by category. The cue name is the private m_CueName of the
			// GameSe player.
			var players = Scenes.Get<System.Collections.IDictionary>(Scenes.Get<object>(Galvezo.Sound.SoundManager.Instance, "player"), "players");
			return Scenes.Get<string>(Scenes.Get<object>(players[Galvezo.Sound.PlayerCategory.GameSe], "player"), "m_CueName");
		}

		[Fact]
		public void MapViewerThroughServerSelectChangesMapAndCharacterAndPlaysAMotionAWazaAndACutIn()
		{
			World.Start();
			Taps.Reset();
			Taps.MapViewer = true;
			Program.Boot(serverSelect: true);
			var reached = Program.RunUntilScene("MapViewer", 60f);
			Taps.MapViewer = false;	// the next test's server select goes on to the title
			// The flag is cleared before asserting, so a scene that never loads still leaves it
			// off.
			Assert.True(reached);
			var model = ViewerController.Model;

			// the lists the viewer opens once loaded, then the operation window's map and character lists; the inspector's motion
			World.Run(() => { Taps.Step(); return model.PlayMotion.Value != null; }, 60f);
			Assert.Equal("stage_00010_10", SceneManager.GetActiveScene().name);
			Assert.Equal("Chr_Kil_5010", model.Character.CurrentAppearanceId.Value);
			Assert.Equal("std_0_in", Playing(model.Character.Controller.Motion));

			World.Run(() => { Taps.Step(); return model.PlayEnemySkill.Value != null; });
			var broadcaster = Scenes.Get<BattleBroadcaster>(Object.FindObjectOfType<ViewerController>(), "battleBroadcaster");
			var launched = broadcaster.SkillBroadcasterList.FindByCharacterIDList("1");
			Assert.Single(launched);
			Assert.Equal("Skill_Kil_5010_010", broadcaster.SkillRelationList.ToSetting(launched.Keys.First()).ID.Value);

			// the victory direction, the frame rate button, and a cut-in from the cut-in list
			World.Run(() => { Taps.Step(); return Taps.Done; }, 30f);
			Assert.Equal(60, Application.targetFrameRate);
			Assert.Equal("cut_gon_5010_1", ViewerTaps.CutIn);
			Assert.Equal("se_btl_common_ex_cut_in", GameSe());
			Assert.Empty(World.Problems);
		}
	}
}
