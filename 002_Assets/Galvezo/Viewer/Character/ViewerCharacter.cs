/*
 * Builds and drives a character for the viewer, then launches its attacks and skills through the
 * battle broadcaster. A constructor first wires an AvatarController, attack and waza controls,
 * mover helpers, status and state, then resolves the character from either a master id or an
 * appearance id. Either path decides whether it is an enemy, sets the default speed, works out the
 * usable skills and hands them to SetCharacter, which loads the model; OnCompleteLoadModel swaps
 * the loaded model and motion into the controller. WazaService registers each attack or skill
 * under a freshly issued instance id before starting it.
 */
namespace Galvezo.Viewer.Character
{
    using System.Collections.Generic;
    using System.Linq;
    using Battle;
    using Galvezo.Character;
    using Galvezo.Character.Moving;
    using Galvezo.Character.Status;
    using Effect;
    using Environment;
    using SolteRex;
    using Scene.Action;
    using UniRx;
    using UnityEngine;
    using Utility;

    public class ViewerCharacter : System.IDisposable
    {
        private ModelLoader modelLoader;
        private AppearanceSetting currentAppearance;
        private static System.Func<SkillID, bool> bas;

        /// <summary>
        /// Initialize has to run first, because SetCharacterMasterId writes DefaultSpeed and the
        /// controller's controls.
        /// </summary>
        public ViewerCharacter(GameObject rootObject, string masterId, UnityEngine.Vector3 position, float angle, BattleBroadcaster broadcaster)
        {
            Initialize(rootObject, position, angle, broadcaster);
            SetCharacterMasterId(masterId);
        }

        public ViewerCharacter(GameObject rootObject, AppearanceId appearanceId, Vector3 position, float angle, BattleBroadcaster broadcaster)
        {
            Initialize(rootObject, position, angle, broadcaster);
            SetCharacterAppearanceId(appearanceId);
        }

        public bool IsEnemy { get; private set; }

        public FloatReactiveProperty DefaultSpeed { get; private set; }

        public AvatarController Controller { get; private set; }

        public CharacterStatus Status { get; private set; }

        public CharacterState State { get; private set; }

        public BattleBroadcaster Broadcaster { get; private set; }

        public AppearanceId CurrentAppearanceId { get { return currentAppearance.id; } }

        public List<SkillID> UsableSkills { get; private set; }

        public Dictionary<string, string> UsableAppearanceMotion { get { return currentAppearance.GetMotion(); } }

        public List<string> UsableAppearanceEffect { get { return currentAppearance.GetEffect().ToList(); } }

        private void Initialize(GameObject rootObject, Vector3 position, float angle, BattleBroadcaster broadcaster)
        {
            DefaultSpeed = new FloatReactiveProperty();
            modelLoader = new global::Galvezo.Character.ModelLoader(rootObject.transform);
            Broadcaster = broadcaster;
            var controlller = rootObject.AddComponent<AvatarController>();
            Controller = controlller;

            var attackControl = new global::Galvezo.Character.Avatar.Provisional.OwnAttackControl(Controller,
                AttackContent, AttackReset);
            var wazaControl = new global::Galvezo.Character.Avatar.Provisional.OwnWazaControl(StartWaza);
            // State is read through a lambda because it is only assigned further down; the
            // controller fetches it on each query, after construction has finished.
            controlller.Initialize(position, angle, UpdateMovingMotion, attackControl, wazaControl, () => State);

            var synchronizer = new OwnMovingSynchronizer(Controller.Mover.Height, Controller.Mover.Radius);
            Controller.Mover.Synchronizer = synchronizer;
            Controller.Mover.Corrector = new OwnMovingCorrector();

            Status = new CharacterStatus();

            State = new CharacterState();
            // The collision layer is built on the controller's mover with the player's normal and
            // non-collided layer names.
            State.CollisionLayer = new global::Galvezo.Character.Status.CollisionLayer(controlller.Mover, CollisionLayers.PlayerOriginalLayerName, CollisionLayers.PlayerNonCollidedLayerName);

            UsableSkills = new List<SkillID>();
        }

        public void Dispose()
        {
            // Model and motion are released only when present; the references themselves are left
            // in place.
            if (Controller.Model != null)
            {
                Controller.Model.DestroyBaseModel();
            }
            if (Controller.Motion != null)
            {
                Controller.Motion.Dispose();
            }
        }

        private void UpdateMovingMotion(Vector3 velocity)
        {
            if (Controller != null)
            {
                Controller.Motion.SetRunSpeed(velocity.magnitude);
            }
        }

        /// <summary>
        /// Configures the controller's attack and waza controls from a master setting and returns
        /// the skills it allows. A null master returns an empty list and leaves the controls
        /// untouched, and a missing normal-attack setting gives an empty attack list.
        /// </summary>
        private List<SkillID> SetPlayableSkill(CharacterMasterSetting master)
        {
            if(master == null)
            {
                return Enumerable.Empty<SkillID>().ToList();
            }
            var normalAttackSetting = Locator.Instance.NormalAttack.GetOrDefault(master.normalAttackSkillId);
            var attackSkillList = normalAttackSetting == null ? Enumerable.Empty<SkillID>().ToList() : normalAttackSetting.skills;
            // SUB2 to SUB4 are left empty; only MAIN, SUB and AVOIDANCE come from the master.
            var wazaList = new Dictionary<PlayerSkillType, SkillID>
            {
                { PlayerSkillType.MAIN, master.specialAttackSkillId },
                { PlayerSkillType.SUB , master.changingAttackSkillId },
                { PlayerSkillType.SUB2, null },
                { PlayerSkillType.SUB3, null },
                { PlayerSkillType.SUB4, null },
                { PlayerSkillType.AVOIDANCE, master.flickSkillId },
            };
            // All waza go into deck 0.
            var deckedWazaList = new Dictionary<int, Dictionary<PlayerSkillType, SkillID>>
            {
                { 0, wazaList },
            };
            Controller.AttackControl.SetUsableSkills(master.normalAttackSkillId, attackSkillList);
            Controller.WazaControl.ChangeUsableSkills(deckedWazaList);
            // For attacks [A, B] with MAIN = S, SUB = S and AVOIDANCE = F, the concatenation A, B,
            // S, S, null, null, null, F collapses by SkillID equality to A, B, S, null, F, and the
            // null filter leaves A, B, S, F.
            return attackSkillList.Concat(wazaList.Values).Distinct().Where(x => x != null).ToList();
        }

        public void SetCharacterMasterId(string masterId)
        {
            List<SkillID> skills = new List<SkillID>();
            AppearanceSetting appearanceSetting;
            // A master id known to the character table is a player; any other id is treated as an
            // enemy master.
            if (Locator.Instance.Character.Contains(masterId))
            {
                IsEnemy = false;
                CharacterMasterSetting characterSetting = Locator.Instance.Character.GetOrDefaultMaster(masterId);
                CharacterStatusSetting status = Locator.Instance.Character.GetOrDefaultStatus(characterSetting.statusId);
                DefaultSpeed.Value = status.movingSpeed;
                skills = SetPlayableSkill(characterSetting);
                appearanceSetting = Locator.Instance.Character.GetOrDefaultAppearance(characterSetting.appearanceId);
            }
            else
            {
                IsEnemy = true;
                // Enemies get an empty normal attack id and an empty deck, so no player attack or
                // waza is configured for them.
                Controller.AttackControl.SetUsableSkills(new NormalAttackID(string.Empty), new List<SkillID>());
                Controller.WazaControl.ChangeUsableSkills(new Dictionary<int, Dictionary<PlayerSkillType, SkillID>>());

                EnemyMasterSetting enemySetting = Locator.Instance.Enemy.GetOrDefaultMaster(masterId);
                DefaultSpeed.Value = enemySetting.movingSpeed;
                skills = Locator.Instance.Enemy.GetUsableSkillIds(masterId).ToList();

                appearanceSetting = Locator.Instance.Enemy.GetOrDefaultAppearance(enemySetting.appearanceId);
            }
            SetCharacter(appearanceSetting, skills);
        }

        public void SetCharacterAppearanceId(AppearanceId appearanceId)
        {
            // An appearance belongs to a player when any character appearance carries the id;
            // otherwise it is looked up among enemy settings.
            var isPlayer = Locator.Instance.Character.GetAllAppearance().Any(x => x.id == appearanceId);
            AppearanceSetting appearanceSetting;
            IEnumerable<SkillID> skills;
            if (isPlayer)
            {
                IsEnemy = false;
                appearanceSetting = Locator.Instance.Character.GetAllAppearance().First(x => x.id == appearanceId);
                CharacterMasterSetting master = Locator.Instance.Character.GetAllSetting().FirstOrDefault(x => x.appearanceId == appearanceId);
                if (master == null)
                {
                    // With no master using this appearance, the fixed fallback speed is used and
                    // SetPlayableSkill below returns no skills, so only the model-derived skills
                    // remain.
                    DefaultSpeed.Value = 4.82f;
                }
                else
                {
                    CharacterStatusSetting status = Locator.Instance.Character.GetOrDefaultStatus(master.statusId);
                    DefaultSpeed.Value = status.movingSpeed;
                }
                var attackSkills = SetPlayableSkill(master);
                // Player appearances combine the master's playable skills with skills matched from
                // the model name; SetCharacter removes repeats.
                skills = attackSkills.Concat(GetUsableSkillForModel(appearanceSetting.model)).ToList();
            }
            else
            {
                IsEnemy = true;
                Controller.AttackControl.SetUsableSkills(new NormalAttackID(string.Empty), new List<SkillID>());
                Controller.WazaControl.ChangeUsableSkills(new Dictionary<int, Dictionary<PlayerSkillType, SkillID>>());
                EnemyMasterSetting enemySetting = Locator.Instance.Enemy.GetAllSetting().FirstOrDefault(x => x.appearanceId == appearanceId);
                // The same fallback speed applies when no enemy setting uses this appearance.
                DefaultSpeed.Value = enemySetting == null? 4.82f : enemySetting.movingSpeed;
                appearanceSetting = Locator.Instance.Enemy.GetOrDefaultAppearance(appearanceId);
                skills = GetUsableSkillForModel(appearanceSetting.model);
            }
            SetCharacter(appearanceSetting, skills);
        }

        /// <summary>
        /// Matches skills to a model by the second underscore-separated segment, compared in lower
        /// case. For a model named "chr_Hero_01" the key is "hero", so a skill id "sk_HERO_atk"
        /// matches, while one with no underscore is rejected by the length check. A model name
        /// without an underscore throws when indexing [1]. The filter is deferred and only runs
        /// when SetCharacter enumerates it.
        /// </summary>
        private IEnumerable<SkillID> GetUsableSkillForModel(string modelName)
        {
            string charaName = modelName.Split('_')[1].ToLower();
            return Locator.Instance.Skill.SkillIds.Where(x =>
            {
                var splited = x.Value.Split('_');
                if(splited.Length < 2)
                {
                    return false;
                }
                var target = x.Value.Split('_')[1].ToLower();
                return string.Equals(target, charaName);
            });
        }

        private void SetCharacter(AppearanceSetting appearance, IEnumerable<SkillID> usableSkills)
        {
            // currentAppearance must be set first, since UsableAppearanceMotion reads it.
            currentAppearance = appearance;
            UsableSkills = usableSkills.Distinct().ToList();
            var motions = Locator.GetSkillMotionNames(UsableSkills);
            // Skill motions take precedence: an appearance motion is added only under a key the
            // skills did not already supply.
            foreach (var keyValuePair in UsableAppearanceMotion)
            {
                if (!motions.ContainsKey(keyValuePair.Key))
                {
                    motions.Add(keyValuePair.Key, keyValuePair.Value);
                }
            }
            var characterSource = new CharacterSource()
            {
                BaseModel = appearance.model,
                Motions = motions,
            };
            // The controller's model and motion are replaced only in the completion callback.
            modelLoader.LoadModel(characterSource, OnCompleteLoadModel);
        }

        private void OnCompleteLoadModel(global::Galvezo.Character.Model.IModel model, global::Galvezo.Character.Animation.Motion motion)
        {
            // The previous model and motion are released before the new ones are assigned, so
            // repeated loads replace models rather than accumulate them.
            if (Controller.Model != null)
            {
                Controller.Model.DestroyBaseModel();
                Controller.Model = null;
            }
            if (Controller.Motion != null)
            {
                Controller.Motion.Dispose();
                Controller.Motion = null;
            }
            Controller.Model  = model;
            Controller.Model.SetRendererEnabled(true);
            Controller.Motion = motion;

            // GetComponent returns null when no ShadowBounds is attached, and that value is passed
            // on as is.
            ShadowBounds shadowBounds = Controller.gameObject.GetComponent<ShadowBounds>();
            Controller.InitializeShadow(shadowBounds);
        }

        /// <summary>
        /// Called by the attack control; the waza control's Bind() result is handed over as the
        /// waza unbinder.
        /// </summary>
        private void AttackContent(NormalAttackID normalAttackId,SkillID attackId, int combinationStep, float angle, System.IObserver<Unit> unbinder, System.IObserver<Unit> resetter)
        {
            var skill = Locator.Instance.Skill.GetOrDefault(attackId);
            WazaService.Attack(this, Broadcaster, normalAttackId, skill, combinationStep, angle , unbinder, Controller.WazaControl.Bind(), resetter);
        }

        private void AttackReset()
        {
            // Resets with a null first argument and the mover's current y rotation as the angle.
            Scene.Action.Character.Player.AttackService.OwnAttackReset(null, Controller.Mover.transform.eulerAngles.y);
        }

        /// <summary>
        /// Called by the waza control; the attack control's ForWazaBind() result becomes the attack
        /// unbinder.
        /// </summary>
        public void StartWaza(SkillID skillId, int deckIndex, PlayerSkillType skillType, float angle, System.IObserver<Unit> unbinder, System.IObserver<Unit> motionEndNotifier)
        {
            var skill = Locator.Instance.Skill.GetOrDefault(skillId);
            WazaService.StartWaza(this, Broadcaster, skill ,skillType, angle, Controller.AttackControl.ForWazaBind(), unbinder, motionEndNotifier);
        }
    }

    /// <summary>
    /// Extension methods that register a new skill instance with the broadcaster and start it; the
    /// character class calls them in static form with itself as the first argument.
    /// </summary>
    public static class WazaService
    {
	    /// <summary>
	    /// Identifies the player when cancelling cancellable skills; the skill broadcasters below
	    /// get the same "1" as a literal.
	    /// </summary>
	    private const string PlayerId = "1";
        public static void Attack(this ViewerCharacter player, BattleBroadcaster battleBroadcaster, NormalAttackID normalAttackId, SkillSetting normalAttack, int combinationStep, float angle, System.IObserver<Unit> attackUnbinder, System.IObserver<Unit> wazaUnbinder, System.IObserver<Unit> resetter)
        {
            // Each call issues a fresh instance id and registers under it the timeline id, a skill
            // broadcaster and an updatable service stamped with the current Time.time.
            var skillInstanceId = Battle.Skill.InstanceIDIssuer.Issue();
            battleBroadcaster.SkillRelationList.Add(skillInstanceId, normalAttack.Timeline.ID);
            var broadcaster = battleBroadcaster.SkillBroadcasterList.CreateItem(skillInstanceId);
            broadcaster.CharacterID = "1";
            var service = new Galvezo.Battle.Skill.ServiceUpdatable(battleBroadcaster.Updatable, Time.time);
            battleBroadcaster.SkillServiceUpdatableList.Add(skillInstanceId, service);
            // The character is always a friend, and the skill is flagged as an input-triggered
            // normal attack.
            var character = new Battle.Skill.SkillCharacter(player.Controller, player.State, player.Status, IdentificationFriendOrFoe.FRIEND, true, angle);
            var skillInformation = new Battle.Skill.SkillInformation(SkillTrigger.INPUT, PlayerSkillType.NormalAttack, true);
            // The resetter passed in serves as the motion-end notifier for the attack.
            Battle.Skill.Observables observables = new Battle.Skill.Observables()
            {
                MotionEndNotifier = resetter,
                AttackUnbinder = attackUnbinder,
                WazaUnbinder = wazaUnbinder,
                Updatable = service,
            };
            Battle.Skill.WazaStarter.Attack(skillInstanceId, broadcaster, character, skillInformation, normalAttack.Timeline, observables, battleBroadcaster.SkillActionBroadcasterList);
        }

        public static void StartWaza(this ViewerCharacter player, BattleBroadcaster battleBroadcaster, SkillSetting skill, PlayerSkillType skillType, float angle, System.IObserver<Unit> attackUnbinder, System.IObserver<Unit> wazaUnbinder, System.IObserver<Unit> motionEndNotifier)
        {
            var skillInstanceId = Battle.Skill.InstanceIDIssuer.Issue();
            battleBroadcaster.SkillRelationList.Add(skillInstanceId, skill.Timeline.ID);
            var broadcaster = battleBroadcaster.SkillBroadcasterList.CreateItem(skillInstanceId);
            broadcaster.CharacterID = "1";
            var character = new Battle.Skill.SkillCharacter(player.Controller, player.State, player.Status, IdentificationFriendOrFoe.FRIEND, true, angle);
            var skillInformation = new Battle.Skill.SkillInformation(SkillTrigger.INPUT, skillType, true);

            // 回避や奥義をスローする場合は、常にキャンセル扱いとする
            battleBroadcaster.CancelCancellationSkill(PlayerId, SkillCancelReason.OTHER, true);

            var service = new Galvezo.Battle.Skill.ServiceUpdatable(battleBroadcaster.Updatable, Time.time);
            battleBroadcaster.SkillServiceUpdatableList.Add(skillInstanceId, service);

            Battle.Skill.WazaStarter.Launch(skillInstanceId, broadcaster, character, skillInformation, skill.Timeline, attackUnbinder, wazaUnbinder, motionEndNotifier, service,
								  battleBroadcaster.SkillActionBroadcasterList, character, false);
            
            // A cut-in plays only for MAIN skills that name a cut scene. Its data is loaded or
            // reused asynchronously, and the timeline's limitTimes must have a first entry when it
            // plays.
            if(skillType == PlayerSkillType.MAIN && !string.IsNullOrEmpty(skill.CutSceneName))
            {
                Loader.CutInDataGetOrLoadAsync(skill.CutSceneName)
                    .Subscribe(_ =>
                    {
                        CutInPlayer.Instance.Play(skill.CutSceneName, "animation", 1.0f, () => { }, skill.Timeline.limitTimes[0]);
                    });
            }
        }
    }
}
