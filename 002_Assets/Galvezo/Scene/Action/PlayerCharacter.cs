/*
 * Represents one player in battle: a deck of characters switched by index 0 to 2, their models, a
 * controller component on the root object, a logical collision component and a shared aura. The
 * constructor fixes the starting character number, then AttachController builds the deck and model
 * set and wires one of two controller paths. For the local player that path adds attack and waza
 * input, movement sync to the server and a per-frame cooldown tick; other players get a plain
 * avatar controller. Once every model has loaded, OnCompleteLoadModel re-applies the current
 * number and binds effects to models. ChangeCharacter is the single route for switching, and
 * Dispose releases subscriptions, models and the controller's GameObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Battle;
using Galvezo.Battle.Skill;
using Galvezo.Character;
using Galvezo.Character.Animation;
using Galvezo.Character.Avatar;
using Galvezo.Character.Avatar.Provisional;
using Galvezo.Character.Moving;
using Galvezo.Character.Player;
using Galvezo.Character.Status;
using Galvezo.Network.ActionServer;
using Galvezo.Sound;
using Galvezo.Scene.Action.AutoBattle;
using Galvezo.Scene.Action.Input;
using Galvezo.Scene.Action.Character;
using Galvezo.Scene.Action.Character.Player;
using Galvezo.UI.Battle;
using Galvezo.Utility;
using SolteRex;
using SolteRex.Action;
using UniRx;
using UnityEngine;

namespace Galvezo.Scene.Action
{
	public class PlayerCharacter : IDisposable, IOverheadUIHolder
	{
		/// <summary>
		/// Deck index of the active character. InitializeCharacterSet subscribes the deck to it, so
		/// every change here also runs CharacterDeck.ChangeCharacter.
		/// </summary>
		readonly IntReactiveProperty currentNumber = new IntReactiveProperty();
		public ReadOnlyReactiveProperty<int> CurrentNumber
		{
			get
			{
				// The read-only wrapper is created on first access and then cached.
				return readonlyCurrentNumber ?? (readonlyCurrentNumber = currentNumber.ToReadOnlyReactiveProperty());
			}
		}
		ReadOnlyReactiveProperty<int> readonlyCurrentNumber;

		public FloatReactiveProperty DefaultSpeed { get; set; }

		/// <summary>
		/// Starts at NoUseSkill. The parameterless ChangeAutoState toggles it between NoUseSkill
		/// and UseSkill.
		/// </summary>
		readonly ReactiveProperty<AutoBattle.AutoBattle.Type> autoBattleType = new ReactiveProperty<AutoBattle.AutoBattle.Type>(AutoBattle.AutoBattle.Type.NoUseSkill);

		IdentificationFriendOrFoe identification;

		/// <summary>
		/// Status and State are read through the deck on each access, so they follow whichever
		/// character is active.
		/// </summary>
		public Galvezo.Character.Status.CharacterStatus Status { get { return CharacterDeck.CurrentStatus; } }
		public CharacterState State { get { return CharacterDeck.CurrentState; } }
		public Aura Aura { get; private set; }

		public PersonalInformation PersonalInformation { get; private set; }
		public PlayerID PlayerID { get { return PersonalInformation.PlayerID; } }
		public string PlayerName { get { return PersonalInformation.PlayerName; } }

		public AbstractController Controller { get; private set; }
		public CharacterDeck CharacterDeck { get; private set; }
		public CharacterModelSet CharacterModelSet { get; private set; }
		public IdentificationFriendOrFoe Identification
		{
			get { return identification; }
			private set
			{
				// In the constructor this setter runs before logicalCollision exists, so the
				// constructor assigns the identification to the component again once it has been
				// added.
				if (logicalCollision != null)
				{
					logicalCollision.Identification = value;
				}
				identification = value;
			}
		}
		public IReactiveProperty<AutoBattle.AutoBattle.Type> AutoBattleType { get { return autoBattleType; } }
		public bool IsKnockedOut { get; set; }
		public bool IsExchanging { get; set; }

		public Character.CharacterExchanger CharacterExchanger { get; set; }
		public Transform OverheadUIOrigin { get; private set; }

		Input.SkillDirectionCorrector directionCorrector;

		/// <summary>
		/// Assigned from outside this class. While it is null, AngleCorrection uses only the skill
		/// direction.
		/// </summary>
		public Func<SkillTimelineSetting, PlayerCharacter, float, Transform> SearchNearestTarget;

		public bool IsMyself { get; private set; }

		OwnAttackControl attackControl;
		OwnWazaControl wazaControl;

		LogicalCollision logicalCollision;
		public BattleBroadcaster battleBroadcaster;

		public PlayerCharacter(GameObject rootObject,
			PlayerID playerID, string playerName,
			Vector3 position, float angle,
			SyncCharacterStatus[] statuses,
			bool isMyself, int characterNumber,
			IdentificationFriendOrFoe identification,
			BattleBroadcaster broadcaster)
		{
			// This is set first because the deck and the CharacterExchanger are built from
			// currentNumber.Value inside AttachController.
			currentNumber.Value = characterNumber;
			IsMyself = isMyself;
			this.battleBroadcaster = broadcaster;

			Aura = new Aura();

			Identification = identification;

			PersonalInformation = new PersonalInformation(playerID, playerName);
			rootObject.name = string.Format("Player: {0}", PersonalInformation.PlayerID);

			// This creates Controller and CharacterDeck, and the lines after it depend on both.
			AttachController(rootObject, position, angle, statuses);

			logicalCollision = Controller.Mover.gameObject.AddComponent<LogicalCollision>();
			logicalCollision.Identification = Identification;

			// Seeded from the starting character. ChangeCharacter refreshes it only for the local
			// player.
			DefaultSpeed = new FloatReactiveProperty(CharacterDeck.CurrentMoveSpeed);

			// 頭上UI は 体の中央から浮いた場所に
			OverheadUIOrigin = rootObject.transform.Find("OverheadUIOrigin");
		}

		/// <summary>
		/// Each event starts with an empty handler, so raising it needs no null check.
		/// </summary>
		public event System.Action onDown = () => { };
		public event System.Action onBeRescued = () => { };
		public event System.Action onDestroy = () => { };
		event System.Action<bool> onChangedCharacter = _ => { };

		CompositeDisposable disposable = new CompositeDisposable();

		public void Dispose()
		{
			// Listeners are notified before the deck and models are released, so they can still
			// read them.
			onDestroy();

			CharacterDeck.Dispose();

			if (disposable != null && !disposable.IsDisposed)
			{
				disposable.Dispose();
			}

			if (CharacterModelSet != null)
			{
				CharacterModelSet.Dispose();
			}

			if (Controller != null)
			{
				// Destroying this object also ends the per-frame cooldown subscription, which is
				// tied to it with AddTo.
				GameObject.Destroy(Controller.gameObject);
			}
		}

		// モデルのロードが行われた
		public void OnCompleteLoadModel()
		{
			// A ReactiveProperty does not publish when it is assigned an unchanged value, so a
			// forced notify is needed to push the current number to the deck again.
			currentNumber.SetValueAndForceNotify(currentNumber.Value);
			ChangeCharacter(currentNumber.Value, false);
			CharacterModelSet.ChangeCharacterModel(currentNumber.Value);
			// The voice handler is added after the load-time switch, so that switch plays no
			// change voice.
			onChangedCharacter += PlayChangeVoice;

			for (int i = 0; i < 3; i++)
			{
				// Deck slots that are absent are skipped. Each slot present gets its immune effect
				// bound to the model at the same index.
				if (!CharacterDeck.Characters.ContainsKey(i))
				{
					continue;
				}
				Galvezo.Character.Player.Character c = CharacterDeck.Characters[i];
				c.State.ImmuneEffect.SetTarget(CharacterModelSet.Models[i]);
			}

			if (State.IsImmune)
			{
				State.StartImmune(Singleton<Locator>.Instance.General.ImmuneSetting.QuestStart);
			}

			if (State.IsDown.Value)
			{
				// A player who is already down at load holds the blow motion indefinitely after a
				// 0.2 second cross-fade.
				Controller.Motion.CrossFade("motion_blow", Galvezo.Character.Animation.Motion.infinityDuration, TimeSpan.FromSeconds(0.2), 1f);
			}
		}

		/// <summary>
		/// This runs on later IsDown changes of any deck character. Going down calls onDown and
		/// DownService only when IsKnockedOut is true, but the voice always plays. Recovering
		/// raises onBeRescued and reports position, yaw and current HP.
		/// </summary>
		void ChangeDownState(bool isDown)
		{
			if (isDown)
			{
				if (IsKnockedOut)
				{
					onDown();
					DownService.Down(this, Controller.transform.position, Controller.transform.eulerAngles.y);
				}
				PlayDownVoice();
			}
			else
			{
				onBeRescued();
				DownService.ReturnToBattle(this, Controller.transform.position, Controller.transform.eulerAngles.y, Status.Hp.Value, Status.MaxHp.Value);
			}
		}

		public void ChangeAutoState()
		{
			// The cycle is None to NoUseSkill to UseSkill and back to NoUseSkill, so None is never
			// reached again this way.
			switch (autoBattleType.Value)
			{
				case AutoBattle.AutoBattle.Type.None:
					ChangeAutoState(AutoBattle.AutoBattle.Type.NoUseSkill);
					break;

				case AutoBattle.AutoBattle.Type.NoUseSkill:
					ChangeAutoState(AutoBattle.AutoBattle.Type.UseSkill);
					break;

				case AutoBattle.AutoBattle.Type.UseSkill:
					ChangeAutoState(AutoBattle.AutoBattle.Type.NoUseSkill);
					break;
			}
		}

		public void ChangeAutoState(AutoBattle.AutoBattle.Type type)
		{
			autoBattleType.Value = type;
		}

		void AttachController(GameObject obj, Vector3 position, float angle, SyncCharacterStatus[] statuses)
		{
			if (IsMyself)
			{
				var c = obj.AddComponent<OwnController>();
				Controller = c;

				// The deck and model set are built before the attack and waza controls, because
				// the Reload methods read CharacterDeck.
				InitializeCharacterSet(Controller, statuses);
				InitializeCharacterModelSet(Controller);

				attackControl = new OwnAttackControl(Controller, Attack, AttackReset);
				ReloadUsableNormalAttackSkills();

				wazaControl = new OwnWazaControl(StartWaza);
				ReloadUsableWazaSkills();

				c.Initialize(position, angle, UpdateMovingMotion, attackControl, wazaControl, CharacterDeck);

				var os = new OwnMovingSynchronizer(c.Mover.Height, c.Mover.Radius);
				// Every movement the synchronizer reports is forwarded to Sync, which sends it to
				// the server.
				os.onMove += Sync;
				c.Mover.Synchronizer = os;
				c.Mover.Corrector = new OwnMovingCorrector();

				Observable.EveryUpdate()
					.Subscribe(_ =>
					{
						// Each frame, cooldowns advance by Time.deltaTime for every deck slot from
						// 0 to 2 that exists and is not down, so a downed character's cooldowns
						// stay frozen.
						for (int i = 0; i < 3; i++)
						{
							if (!CharacterDeck.Characters.ContainsKey(i))
							{
								continue;
							}
							if (CharacterDeck.Characters[i].State.IsDown.Value)
							{
								continue;
							}
							CharacterDeck.Characters[i].CoolDown.Update(Time.deltaTime);
						}
					})
					.AddTo(Controller.gameObject);

				directionCorrector = new Input.SkillDirectionCorrector(Controller);
			}
			else
			{
				var c = obj.AddComponent<Galvezo.Character.Avatar.Controller>();
				Controller = c;
				// Unlike the local player path, this one initializes the controller before it
				// builds the deck.
				c.Initialize(position, angle, UpdateMovingMotion);
				InitializeCharacterSet(c, statuses);
				InitializeCharacterModelSet(c);
			}

			CharacterExchanger = new CharacterExchanger(this, currentNumber.Value);

			// State is read once here, so this tracks the RunSpeedMultiplier of the character that
			// is active at setup.
			disposable.Add(State.RunSpeedMultiplier.Subscribe(multiplier =>
			{
				Controller.Motion.RunSpeedMultiplier = multiplier;
			}));

			State.EnabledEnchantEffect = true;
		}

		void InitializeCharacterSet(AbstractController controller, SyncCharacterStatus[] statuses)
		{
			CharacterDeck = new CharacterDeck(currentNumber.Value, controller, statuses);
			// Subscribing emits the current value at once, so the deck receives its starting
			// number a second time right away.
			disposable.Add(currentNumber.Subscribe(CharacterDeck.ChangeCharacter));

			for (int i = 0; i < statuses.Length; i++)
			{
				// Each status's order value is used as its deck key.
				var character = CharacterDeck.Characters[statuses[i].order];

				// The value present at subscribe time is skipped, so only later down or recover
				// transitions reach ChangeDownState.
				disposable.Add(character.State.IsDown
					.SkipLatestValueOnSubscribe()
					.Subscribe(ChangeDownState));
			}

			// The maximum is the sum of every character's maxAura, truncated to an int. The aura
			// starts at half of it by integer division, for example 100 + 120 + 81 = 301 gives
			// Set(301, 150).
			var sum = (int)statuses.Sum(x => x.characterStatus.maxAura);

			Aura.Set(sum, sum / 2);
		}

		void InitializeCharacterModelSet(AbstractController controller)
		{
			CharacterModelSet = new CharacterModelSet(controller);
			CharacterModelSet.OnCompleteLoadAll += OnCompleteLoadModel;
		}

		public SkillID GetNextNormalAttack()
		{
			// NextCombinationStep is 1-based, so step 1 reads index 0. attackControl is created
			// only for the local player.
			return CharacterDeck.CurrentSkill.NormalAttackSkillIds[attackControl.NextCombinationStep - 1];
		}

		/// <summary>
		/// 全キャラクターのクールダウンを変動させる
		/// </summary>
		public void FluctuationCooldownTime(float value)
		{
			// The same value is applied to every character in the deck.
			foreach (int index in CharacterDeck.Characters.Keys)
			{
				FluctuationCooldownTime(index, value);
			}
		}

		public void FluctuationCooldownTime(int index, float value)
		{
			// Only these four cooldown types change, so SpecialSkill cooldowns are left alone.
			var cooldownSet = CharacterDeck.Characters[index].CoolDown;
			cooldownSet.Update(PlayerSkillType.NormalAttack, value);
			cooldownSet.Update(PlayerSkillType.Dash, value);
			cooldownSet.Update(PlayerSkillType.LinkSkill, value);
			cooldownSet.Update(PlayerSkillType.UltimateSkill, value);
		}

		void UpdateMovingMotion(Vector3 velocity)
		{
			if (Controller != null)
			{
				Controller.Motion.SetRunSpeed(velocity.magnitude);
			}
		}

		void Sync(Movement movement)
		{
			// Movement is dropped while the character is move-bound or no session exists.
			var enabled = !State.IsMoveBinding;
			if (Session.Instance != null && enabled)
			{
				Session.Instance.Sender.SendMoving(new Moving()
				{
					movement = movement
				});
			}
		}

		void Attack(NormalAttackID normalAttackId, SkillID attackId, int combinationStep, float angle, System.IObserver<Unit> unbinder, System.IObserver<Unit> resetter)
		{
			// The skill setting is looked up with GetOrDefault, then the attack is handed to
			// AttackService along with the waza control's Bind() result.
			var skillSetting = Singleton<Locator>.Instance.Skill.GetOrDefault(attackId);

			AttackService.OwnAttack(this, battleBroadcaster, normalAttackId, skillSetting, attackId, combinationStep, angle, AngleCorrection, unbinder, wazaControl.Bind(), resetter);
		}

		void AttackReset()
		{
			// The reset is reported with the mover's current yaw.
			AttackService.OwnAttackReset(null, Controller.Mover.transform.eulerAngles.y);
		}

		void StartWaza(SkillID skillId,
			int deckIndex,
			PlayerSkillType skillType,
			float angle,
			System.IObserver<Unit> unbinder,
			System.IObserver<Unit> motionEndNotifier)
		{
			// 他のスキル使用時に、使用するスキルが破棄済みだと実行されないので、先に他のスキルへ移る
			if (skillType == PlayerSkillType.SpecialSkill)
			{
				// For a special skill the enchant effect is turned off and the active character
				// switches to deckIndex. Only in that case does WazaService receive the
				// CharacterExchanger.
				State.EnabledEnchantEffect = false;
				ChangeCharacter(deckIndex);
				CharacterExchanger.SetNextCharacter(deckIndex);
			}

			var skillSetting = Singleton<Locator>.Instance.Skill.GetOrDefault(skillId);

			WazaService.OwnStartWaza(this, battleBroadcaster, skillSetting, skillId, skillType, angle, AngleCorrection, attackControl.ForWazaBind(), unbinder, motionEndNotifier, skillType == PlayerSkillType.SpecialSkill ? CharacterExchanger : null);
		}

		float AngleCorrection(SkillTimelineSetting waza, PlayerCharacter invoker)
		{
			// This is the fallback angle. directionCorrector exists only for the local player.
			var skillDirection = directionCorrector.GetSkillDirection();

			if (SearchNearestTarget != null)
			{
				// 範囲検索
				var nearestTarget = SearchNearestTarget(waza, invoker, 360);

				// 範囲内にターゲットがいた場合
				if (nearestTarget != null)
				{
					// ターゲットに向く
					var invokerTransform = invoker.Controller.transform;
					// The target's height is replaced with the invoker's, so LookAt turns only
					// around the vertical axis.
					var nearestTargetPosition = new Vector3(nearestTarget.position.x, invokerTransform.position.y, nearestTarget.position.z);
					invokerTransform.LookAt(nearestTargetPosition);

					// 自分の角度を返す
					return invokerTransform.eulerAngles.y;
				}
			}

			return skillDirection;
		}

		public void ChangeCharacter(int number, bool sync = true)
		{
			//変更可能範囲外なら抜ける
			if (number < 0 || number >= 3)
			{
				return;
			}

			if (IsMyself)
			{
				battleBroadcaster.PrechangeOwnCharacter(PlayerID, CharacterDeck.CurrentCharacter.Id);
			}

			int beforeNumber = CurrentNumber.Value;
			// This triggers CharacterDeck.ChangeCharacter, so CurrentMoveSpeed and the broadcast
			// id below already refer to the new character. Afterwards onChangedCharacter is told
			// whether the outgoing character has HP at or below 0.
			currentNumber.Value = number;

			if (IsMyself)
			{
				DefaultSpeed.Value = CharacterDeck.CurrentMoveSpeed;
				battleBroadcaster.ChangeOwnCharacter(PlayerID, CharacterDeck.Characters[number].Id);
				CharacterExchangeService.OwnChangeCharacter(this, beforeNumber, currentNumber.Value, sync);
			}
			else
			{
				CharacterExchangeService.OtherChangeCharacter(this, beforeNumber, currentNumber.Value);
			}

			// キャラクターを変更したときの処理
			onChangedCharacter(CharacterDeck.Characters[beforeNumber].Status.Hp.Value <= 0);
		}

		public void ChangeCharacter(CharacterInstanceId characterInstanceId, bool sync = true)
		{
			// A number that ConvertToNumber returns outside 0 to 2 is dropped by the range check.
			ChangeCharacter(CharacterExchanger.ConvertToNumber(characterInstanceId), sync);
		}

		public void ChangeUsableNormalAttackSkills(int number)
		{
			CharacterSkill skill = CharacterDeck.Characters[number].Skill;
			attackControl.SetUsableSkills(skill.NormalAttackId, skill.NormalAttackSkillIds);
		}

		// NOTE: n 番目に取得した キャラクター(参照としてハンドルしてるキャラクター) が持っているスキルの情報を保持する attackControl に、
		// (もし、サーバから 通知が来たなら) サーバから 受信した キャラクターが持っているスキルの情報を渡す
		public void ReloadUsableNormalAttackSkills()
		{
			ChangeUsableNormalAttackSkills(CurrentNumber.Value);
		}

		public void ReloadUsableWazaSkills()
		{
			// This maps each deck key to that character's skill ids by type, then replaces the
			// waza control's whole set.
			var hash = new Dictionary<int, Dictionary<PlayerSkillType, SkillID>>();
			foreach (var item in CharacterDeck.Characters)
			{
				hash.Add(item.Key, item.Value.Skill.AllSkillIds);
			}

			wazaControl.ChangeUsableSkills(hash);
		}

		public void StartDerivedSkill(SyncPlayerWaza param, BattleBroadcaster battleBroadcaster, Broadcaster broadcaster, SkillCharacter invoker, SkillInformation skillInfo, SkillTimelineSetting timeline,
			Vector3 position, TimeSpan shift, ServiceUpdatable updatable)
		{
			// Only the local player starts derived skills. For every other player this is a no-op.
			if (!IsMyself)
			{
				return;
			}


			WazaStarter.StartOtherWaza(param.skillInstanceID, broadcaster, invoker, skillInfo, timeline, shift, updatable, battleBroadcaster.SkillActionBroadcasterList, invoker, attackControl.ForWazaBind(), wazaControl.Bind(), false);
		}

		public void ApplyDownState()
		{
			// All must have HP at or below 0 to count as knocked out, and an empty deck also
			// counts. This is set before any IsDown flag, because setting IsDown runs
			// ChangeDownState, which reads IsKnockedOut.
			IsKnockedOut = CharacterDeck.Characters.All(x => x.Value.Status.Hp.Value <= 0);

			foreach (var item in CharacterDeck.Characters)
			{
				if (item.Value.Status.Hp.Value <= 0)
				{
					item.Value.State.IsDown.Value = true;
				}
			}
		}

		/// <summary>
		/// Change voices wait 0.5 s, or 1.2 s when the outgoing character has HP at or below 0.
		/// </summary>
		private static readonly float changedCharacterVoicePlayDelaySec = 0.5f;

		private static readonly float diedChangedCharacterVoicePlayDelaySec = 1.2f;

		private void PlayDownVoice()
		{
			// With HP above 0 the Down voice plays. With HP at or below 0, Failure plays if every
			// character is down and Dead plays otherwise, always with a -1 delay.
			if (Status.Hp.Value <= 0)
			{
				if (IsKnockedOut) // ここを通常の場合、ロストがあり得る 味方が生存してるか、味方が復活したのなら失敗, 味方が入れ替えしてるだけなら ロスト
				{
					CharacterVoicePlayer.PlayCharacterCommonVoiceWithMasterId(CharacterDeck.CurrentCharacter.MasterId, CharacterVoicePlayer.CommonCharacterVoiceCategory.Failure, -1f);
				}
				else
				{
					CharacterVoicePlayer.PlayCharacterCommonVoiceWithMasterId(CharacterDeck.CurrentCharacter.MasterId, CharacterVoicePlayer.CommonCharacterVoiceCategory.Dead, -1f);
				}
			}
			else
			{
				CharacterVoicePlayer.PlayCharacterCommonVoiceWithMasterId(CharacterDeck.CurrentCharacter.MasterId, CharacterVoicePlayer.CommonCharacterVoiceCategory.Down, -1f);
			}
		}

		private void PlayChangeVoice(bool isDead)
		{
			// isDead is the outgoing character's HP check from ChangeCharacter.
			var delaySec = isDead ? diedChangedCharacterVoicePlayDelaySec : changedCharacterVoicePlayDelaySec;
			CharacterVoicePlayer.PlayCharacterCommonVoiceWithMasterId(CharacterDeck.CurrentCharacter.MasterId, CharacterVoicePlayer.CommonCharacterVoiceCategory.ChangeAppearace, delaySec);
		}
	}
}
