/*
 * Starts a player's own skill in two stages and then charges the player for it. OwnStartWaza
 * registers a launch broadcaster and hands WazaStarter a subject. Each time that subject emits a
 * timeline, the skill is launched with a corrected angle and a cut-in plays. Aura and cooldown are
 * then updated through UpdateParameter. LaunchWaza registers the skill instance with the battle
 * broadcaster and reports it over the network when a session exists.
 */
using System;
using Galvezo.Battle;
using Galvezo.Battle.Skill;
using Galvezo.Character.Status;
using Galvezo.Effect;
using Galvezo.Generic.Character;
using Galvezo.Network.ActionServer;
using SolteRex;
using SolteRex.Action;
using UniRx;
using UnityEngine;

/// <summary>
/// スキルの発動はこのクラスにまとめるといい感じ
/// <para>プレイヤーキャラクターの肉付けが増えたらまたみんなで考えようね</para>
/// </summary>
namespace Galvezo.Scene.Action.Character.Player
{
	public static class WazaService
	{
		public static void OwnStartWaza(this PlayerCharacter player, BattleBroadcaster broadcaster, SkillSetting skill, SkillID skillId, PlayerSkillType skillType, float angle, Func<SkillTimelineSetting, PlayerCharacter, float> angleCorrection, IObserver<Unit> attackUnbinder, IObserver<Unit> wazaUnbinder, IObserver<Unit> motionEndNotifier, CharacterExchanger characterExchanger)
		{
			// The launch ID is issued per player, and the launch broadcaster is keyed by it,
			// separately from the skill instance ID that LaunchWaza issues later.
			SkillLaunchInstanceID skillLaunchID = LaunchInstanceIDIssuer.Issue(player.PlayerID.Value);
			var skillLaunchBroadcaster = broadcaster.SkillLaunchBroadcasterList.CreateItem(skillLaunchID);
			skillLaunchBroadcaster.CharacterID = player.PlayerID.Value;
			var launchBroadcastSubject = new Subject<SkillTimelineSetting>();
			// The subscription is attached before the subject is handed to StartOwnWaza. A Subject
			// does not replay, so a timeline emitted before subscribing would be lost.
			launchBroadcastSubject.Subscribe(timeline =>
			{
				broadcaster.CancelCancellationSkill(player.PlayerID.Value, SkillCancelReason.InputSkill, true);
				float corrAngle = angleCorrection(timeline, player);
				LaunchWaza(player, broadcaster, timeline, skillType, skillId, corrAngle, attackUnbinder, wazaUnbinder, motionEndNotifier, skill.IsStandAloneSkill);
				// The cut-in length comes from the first entry of the timeline's limitTimes, so
				// that array needs at least one element.
				CutInPlayer.Instance.Play(skill.CutSceneName, player, timeline.limitTimes[0]);

				var auraValue = player.CharacterDeck.CurrentCharacter.Skill.SkillParameters[skillType].aura.Value;
				// For example, a cooldown of 1500 becomes 1.5.
				var cooldown = player.CharacterDeck.CurrentCharacter.Skill.SkillParameters[skillType].cooldown.Value * 0.001F;	//msから変換
				UpdateParameter(player, auraValue, cooldown, skillType);
			});
			WazaStarter.StartOwnWaza(skillLaunchBroadcaster, skill, angle, launchBroadcastSubject, broadcaster.Updatable, characterExchanger);
		}

		/// <summary>
		/// スキルの起動 (スキルの発動とは分けて考えてね)
		/// </summary>
		private static void LaunchWaza(PlayerCharacter player, BattleBroadcaster battleBroadcaster, SkillTimelineSetting timeline, PlayerSkillType skillType, SkillID skillId, float directionAngle,
			IObserver<Unit> attackUnbinder, IObserver<Unit> wazaUnbinder, IObserver<Unit> motionEndNotifier, bool isStandAloneSkill)
		{
			//発動者側
			SkillInstanceID skillID = InstanceIDIssuer.Issue();
			var broadcaster = battleBroadcaster.SkillBroadcasterList.CreateItem(skillID);
			battleBroadcaster.SkillRelationList.Add(skillID, timeline.ID);
			broadcaster.CharacterID = player.PlayerID.Value;
			//発動放送
			if (Session.Instance != null)
			{
				// The position sent is that of the mover's transform at launch time.
				Transform model = player.Controller.Mover.transform;
				Session.Instance.Sender.SendPlayerWaza(new PlayerWaza()
				{
					playerID = player.PlayerID,
					skillId = skillId,
					skillInstanceID = skillID,
					position = new SerializedVector3() { x = model.position.x, y = model.position.y, z = model.position.z },
					angle = new Degree(directionAngle),
					isDirectionalInput = true,
					skillTimelineID = timeline.ID,
					skillType = skillType
				});
			}

			//サービスのデータ作成
			var skillCharacter = new SkillCharacter(player.Controller, player.State, player.Status, player.Identification, true, directionAngle);
			//スキルの情報
			var skillInformation = new SkillInformation(SkillTrigger.Player, skillType, true);
			// The service updatable records Time.time when the launch happens.
			var serviceUpdatable = new ServiceUpdatable(battleBroadcaster.Updatable, Time.time);
			battleBroadcaster.SkillServiceUpdatableList.Add(skillID, serviceUpdatable);
			// The same SkillCharacter is passed in two argument positions.
			WazaStarter.Launch(skillID, broadcaster, skillCharacter, skillInformation, timeline, attackUnbinder, wazaUnbinder, motionEndNotifier, serviceUpdatable, battleBroadcaster.SkillActionBroadcasterList, skillCharacter, isStandAloneSkill);
		}

		/// <summary>
		/// オーラと発生した技のステータスの引いた分だけクールとを減らす
		/// </summary>
		/// <param name="aura">使用したオーラの量</param>
		/// <param name="coolTime">使用した技のステータスにあるクールタイム</param>
		private static void UpdateParameter(PlayerCharacter player, int aura, float coolTime, PlayerSkillType skillType)
		{
			if (skillType == PlayerSkillType.MiniSkill)
				return;		//ラストワードの座標取得アクションの時はスキルパラメータをいじらない
			// LastWord skips the aura cost but still gets its cooldown set below. Every other type
			// except MiniSkill pays both.
			if(skillType != PlayerSkillType.LastWord)
				player.Aura.Current.Value -= aura;
			CoolDownTime coolDown = player.CharacterDeck.CurrentCoolDown.GetCoolTime(skillType);
			// The same value is passed as both arguments.
			coolDown.SetTime(coolTime, coolTime);
		}
	}
}
