/*
 * Builds and owns every game setting holder, and sequences asynchronous loading of settings and
 * assets for each scene. The constructor creates one SettingLoader, then constructs each setting
 * holder (or bundle of related holders) and registers it, so the loader can fetch and clear them
 * all. Each LoadFor* method queues a scene's setting files on that shared loader through chained
 * Register* calls, then starts one load and returns an observable. The action-stage and character
 * loaders chain several such loads, because each step's IDs can only be read from settings the
 * previous step loaded. The final step starts model, motion, effect, sound and icon loads in
 * parallel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Asset;
using Galvezo.Generic;
using Galvezo.Generic.Appearance;
using Galvezo.Generic.Campaign;
using Galvezo.Generic.Character;
using Galvezo.Generic.CombatPower;
using Galvezo.Generic.Enchant;
using Galvezo.Generic.Enemy;
using Galvezo.Generic.ExperiencePoint;
using Galvezo.Generic.Gokui;
using Galvezo.Generic.LimitLevel;
using Galvezo.Generic.Mastery;
using Galvezo.Generic.Message;
using Galvezo.Generic.Mission;
using Galvezo.Generic.Npc;
using Galvezo.Generic.NormalAttack;
using Galvezo.Generic.Quest;
using Galvezo.Generic.SkillCard;
using Galvezo.Generic.Strengthening;
using Galvezo.Generic.Growth;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;

using Awaken = Galvezo.Generic.Awaken;
using Character = Galvezo.Generic.Character;
using SolteRex.Action;
using StoreProduct = Galvezo.Generic.StoreProduct;
using Galvezo.Generic.Skit;
using Skill = Galvezo.Generic.Skill;

namespace Galvezo
{
    /// <summary>
    /// サービスロケータ
    /// </summary>
    /// <example>
    /// 依存する Singleton インスタンスは、インイシャライズ時にここで生成し、
    /// 依存関係の注入を行う
    /// </example>
    public class Locator : Singleton<Locator>
    {
        /// <summary>
        /// Runs once when the Singleton base creates the instance, so every holder property is
        /// populated before any Load method can be called.
        /// </summary>
        public Locator()
        {
            InitializeSettingCacheHolder();
        }

        /// <summary>
        /// 設定ロード
        /// </summary>
        public Generic.SettingLoader SettingLoader { get; private set; }

        /// <summary>
        /// 設定ロード機能のセットアップ
        /// </summary>
        private void InitializeSettingCacheHolder()
        {
            // One loader fed from the cache server URI in the network config; each holder
            // registered with it below is tracked in its Holders collection, which ClearSettings
            // iterates.
            SettingLoader = new Generic.SettingLoader(Utility.Config.NetworkHost.CacheServerUri);

            // General is loaded for the title scene, and LoadActionStageResource later reads its
            // BattleSetting.SpecialHitEffect, so it must be loaded before that call.
            General = new Generic.General.SettingHolder(JsonNames.General);
            SettingLoader.RegisterSettingHolder(General);
            Message = new Galvezo.Generic.Message.SettingHolder(JsonNames.MessageKey);
            SettingLoader.RegisterSettingHolder(Message);

            // The NG-word and safe-word holders are kept only as locals and exposed through
            // WordsFilter; registering them still lets the loader fill and clear them.
            var nswSettingHolder = new NgWordSettingHolder(JsonNames.NgWords);
            var swSettingHolder = new SafeWordSettingHolder(JsonNames.SafeWords);

            SettingLoader.RegisterSettingHolder(nswSettingHolder);
            SettingLoader.RegisterSettingHolder(swSettingHolder);
            WordsFilter = new WordFilter(nswSettingHolder, swSettingHolder);

            // Character data is split across master, status and appearance files; the bundle lets
            // callers query all three through the single Character property.
            var characterMasterHolder = new Generic.Character.MasterSettingHolder(JsonNames.CharacterMaster);
            var characterStatusHolder = new Generic.Character.StatusSettingHolder(JsonNames.CharacterStatus);
            var characterAppearanceHolder = new Generic.Appearance.CharacterSettingHolder(JsonNames.CharacterAppearance);
            SettingLoader.RegisterSettingHolder(characterMasterHolder);
            SettingLoader.RegisterSettingHolder(characterStatusHolder);
            SettingLoader.RegisterSettingHolder(characterAppearanceHolder);
            this.Character = new Generic.Character.SettingHolderBundle(characterMasterHolder, characterStatusHolder,
                characterAppearanceHolder);

            // The enemy bundle joins master data (which gives each enemy's aiGroupId), the
            // usable-skill/AI data and appearance, which LoadActionStageResource loads in that
            // dependency order.
            var enemyMasterHolder = new Generic.Enemy.MasterSettingHolder(JsonNames.EnemyMasterKey);
            var enemyAiHolder = new Generic.Enemy.UsableSkillSettingHolder(JsonNames.EnemyAiKey);
            var enemyAppearanceHolder = new EnemySettingHolder(JsonNames.EnemyAppearance);
            SettingLoader.RegisterSettingHolder(enemyMasterHolder);
            SettingLoader.RegisterSettingHolder(enemyAiHolder);
            SettingLoader.RegisterSettingHolder(enemyAppearanceHolder);
            Enemy = new Generic.Enemy.SettingHolderBundle(enemyMasterHolder, enemyAiHolder, enemyAppearanceHolder);

            LobbyNpc = new LobbySettingHolder(JsonNames.LobbyNpc);
            SettingLoader.RegisterSettingHolder(LobbyNpc);

            SkillCard = new Generic.SkillCard.SettingHolder(JsonNames.SkillCardKey);
            SettingLoader.RegisterSettingHolder(SkillCard);

            // The enchant master and its apply-order file are separate holders; LoadForTitle loads
            // only the apply order, while enchant masters are loaded per scene by category name.
            var enchantHolder = new Generic.Enchant.MasterSettingHolder(JsonNames.EnchantKey);
            var enchantOrderHolder = new Generic.Enchant.ApplyOrderSettingHolder(JsonNames.EnchantApplyOrder);
            SettingLoader.RegisterSettingHolder(enchantHolder);
            SettingLoader.RegisterSettingHolder(enchantOrderHolder);
            Enchant = new Generic.Enchant.SettingHolderBundle(enchantHolder, enchantOrderHolder);

            Mastery = new Generic.Mastery.SettingHolder(JsonNames.Mastery);
            SettingLoader.RegisterSettingHolder(Mastery);

            Gokui = new Generic.Gokui.SettingHolder(JsonNames.Gokui);
            SettingLoader.RegisterSettingHolder(Gokui);

            Skill = new Skill.SettingHolder(JsonNames.SkillKey);
            SettingLoader.RegisterSettingHolder(Skill);

            NormalAttack = new Generic.NormalAttack.SettingHolder(JsonNames.NormalAttack);
            SettingLoader.RegisterSettingHolder(NormalAttack);

            // Quest data spans master, schedule, drop-pickup reward and iteration reward files,
            // exposed together through the Quest bundle.
            var questHolder = new Generic.Quest.MasterSettingHolder(JsonNames.QuestMaster);
            var scheduleHolder = new ScheduleSettingHolder(JsonNames.QuestSchedule);
            var dropPickupHolder = new DropPickupRewardSettingHolder(JsonNames.QuestDrop);
            var iterationHolder = new IterationRewardSettingHolder(JsonNames.QuestIteration);
            SettingLoader.RegisterSettingHolder(questHolder);
            SettingLoader.RegisterSettingHolder(scheduleHolder);
            SettingLoader.RegisterSettingHolder(dropPickupHolder);
            SettingLoader.RegisterSettingHolder(iterationHolder);
            Quest = new Generic.Quest.SettingHolderBundle(questHolder, scheduleHolder, dropPickupHolder, iterationHolder);

            QuestSkit = new Generic.Skit.QuestSettingHolder(JsonNames.QuestSkitKey);
            SettingLoader.RegisterSettingHolder(QuestSkit);
            BattleSkit = new Generic.Skit.BattleSettingHolder(JsonNames.BattleSkitKey);
            SettingLoader.RegisterSettingHolder(BattleSkit);

            // Mission follows the same create-then-register pattern as the other single holders.
            Mission = new Generic.Mission.SettingHolder(JsonNames.Mission);

            SettingLoader.RegisterSettingHolder(Mission);

            Campaign = new Generic.Campaign.SettingHolder(JsonNames.Campaign);
            SettingLoader.RegisterSettingHolder(Campaign);

            // Normal strengthening materials, limit-break materials and limit-break costs are
            // bundled as Strengthening.
            var matHolder = new Generic.Strengthening.NormalMaterialSettingHolder(JsonNames.StrengtheningMaterial);
            var limitHolder = new Generic.Strengthening.LimitBreakMaterialSettingHolder(JsonNames.LimitBreakMaterial);
            var limitCostHolder = new Generic.Strengthening.LimitBreakCostSettingHolder(JsonNames.LimitBreakCost);
            SettingLoader.RegisterSettingHolder(matHolder);
            SettingLoader.RegisterSettingHolder(limitHolder);
            SettingLoader.RegisterSettingHolder(limitCostHolder);
            Strengthening =
                new Generic.Strengthening.SettingHolderBundle(matHolder, limitHolder, limitCostHolder);

            LimitLevel = new Generic.LimitLevel.SettingHolder(JsonNames.LimitBreakStage);
            SettingLoader.RegisterSettingHolder(LimitLevel);

            Awaken = new Generic.Awaken.SettingHolder(JsonNames.CharacterAwaken);
            SettingLoader.RegisterSettingHolder(Awaken);

            // The same BaseCoefficientSettingHolder type serves both character and skill-card
            // experience tables; only the JSON name passed in tells them apart.
            var chExpHolder = new Generic.ExperiencePoint.BaseCoefficientSettingHolder(JsonNames.CharacterNeedsExp);
            var cardExpHolder = new Generic.ExperiencePoint.BaseCoefficientSettingHolder(JsonNames.SkillCardNeedsExp);
            var additionalHolder = new Generic.ExperiencePoint.SkillCardSettingHolder(JsonNames.SkillCardAdditionExp);
            var bonusHolder = new Generic.ExperiencePoint.SkillCardBonusCoefSettingHolder(JsonNames.SkillCardBonusCoefficient);
            SettingLoader.RegisterSettingHolder(chExpHolder);
            SettingLoader.RegisterSettingHolder(cardExpHolder);
            SettingLoader.RegisterSettingHolder(additionalHolder);
            SettingLoader.RegisterSettingHolder(bonusHolder);
            ExperiencePoint = new Generic.ExperiencePoint.SettingHolderBundle(chExpHolder, cardExpHolder,
                additionalHolder, bonusHolder);

            Growth = new Generic.Growth.CoefficientSettingHolder(JsonNames.CharacterGrowthCoef);
            SettingLoader.RegisterSettingHolder(Growth);

            // Character skill levels and card skill levels also share one holder type, differing
            // only by JSON name.
            var statusCoefHolder = new StatusCoefficientSettingHolder(JsonNames.CombatPowerStatusCoef);
            var characterSkillHolder = new SkillLevelCoefficientSettingHolder(JsonNames.CombatPowerCharacterSkillLevelCoef);
            var cardSkillHolder = new SkillLevelCoefficientSettingHolder(JsonNames.CombatPowerCardSkillLevelCoef);
            SettingLoader.RegisterSettingHolder(statusCoefHolder);
            SettingLoader.RegisterSettingHolder(characterSkillHolder);
            SettingLoader.RegisterSettingHolder(cardSkillHolder);
            CombatPower = new Generic.CombatPower.SettingHolderBundle(statusCoefHolder, characterSkillHolder, cardSkillHolder);

            StoreProduct = new StoreProduct.StoreProductSettingHolder(JsonNames.StoreProducts);
            SettingLoader.RegisterSettingHolder(StoreProduct);
        }

        // <summary>
        // ローカルに保存されてる設定のクリア
        public void ClearSettings()
        {
            // Clears only holders registered above; a holder created without RegisterSettingHolder
            // would keep its data.
            foreach (var setting in SettingLoader.Holders)
            {
                setting.Clear();
            }
        }

        /// <summary>
        /// Each property below is assigned once in InitializeSettingCacheHolder and has a private
        /// setter, so callers share the same holder instances for the singleton's lifetime.
        /// </summary>
        public Generic.General.SettingHolder General { get; private set; }

        public Generic.Character.SettingHolderBundle Character { get; private set; }

        public Generic.Enemy.SettingHolderBundle Enemy { get; private set; }

        public LobbySettingHolder LobbyNpc { get; private set; }

        public Generic.Enchant.SettingHolderBundle Enchant { get; private set; }
        public Generic.Mastery.SettingHolder Mastery { get; private set; }

        public Skill.SettingHolder Skill { get; private set; }

        public Generic.NormalAttack.SettingHolder NormalAttack { get; private set; }

        public Generic.Quest.SettingHolderBundle Quest { get; private set; }

        public Generic.Campaign.SettingHolder Campaign { get; private set; }

        public Generic.ExperiencePoint.SettingHolderBundle ExperiencePoint { get; private set; }

        public Generic.SkillCard.SettingHolder SkillCard { get; private set; }

        public Generic.Strengthening.SettingHolderBundle Strengthening { get; private set; }

        public Generic.LimitLevel.SettingHolder LimitLevel { get; private set; }

        public Generic.Message.SettingHolder Message { get; private set; }
        public WordFilter WordsFilter { get; private set; }

        public Generic.Skit.QuestSettingHolder QuestSkit { get; private set; }
        public Generic.Skit.BattleSettingHolder BattleSkit { get; private set; }

        public Generic.Mission.SettingHolder Mission { get; private set; }

        public Generic.Gokui.SettingHolder Gokui { get; private set; }

        public Generic.CombatPower.SettingHolderBundle CombatPower { get; private set; }

        public Awaken.SettingHolder Awaken { get; private set; }

        public Generic.Growth.CoefficientSettingHolder Growth { get; private set; }

        public StoreProduct.StoreProductSettingHolder StoreProduct { get; private set; }

        /// <summary>
        /// タイトルシーン用設定のロード
        /// </summary>
        public IObservable<Unit> LoadForTitle()
        {
            // Queues the title-scene files and starts one load; the returned observable is what
            // callers subscribe to before using those holders. Message files are queued by name,
            // so several message groups load in the same pass.
            return SettingLoader
                .RegisterGeneral()
                .RegisterMessage("Name")
                .RegisterMessage("Quest")
                .RegisterMessage("Msg_Common")
                .RegisterNgWord()
                .RegisterEnchantApplyOrder()
                .RegisterStrengthening()
                .RegisterLimitLeve()
                .RegisterAwaken()
                .RegisterExperiencePoint()
                .RegisterGrowth()
                .RegisterCombatPower()
                .RegisterMission()
                .RegisterCharacter()
                .StartLoadAsync();
        }

        /// <summary>
        /// ロビーシーン用設定のロード
        /// </summary>
        public IObservable<Unit> LoadForLobby()
        {
            // Lobby loading adds appearance, NPC, quest, campaign and store data. Enchant masters
            // are requested by category, here the Mastery and SkillCard groups only.
            return SettingLoader
                .RegisterAppearance()
                .RegisterCharacter()
                .RegisterLobbyNpc()
                .RegisterEnchant("Mastery")
                .RegisterEnchant("SkillCard")
                .RegisterMastery()
                .RegisterGokui()
                .RegisterQuest()
                .RegisterMission()
                .RegisterCampaign()
                .RegisterStoreProducts()
                .StartLoadAsync();
        }

        // <summary>
        // タイトルシーンからロビーシーンに行ったときに解放する
        public void ClearForLobby()
        {
            // Releases only the sound purposes listed here; sounds loaded under other purposes
            // stay resident.
            SoundLoader.ReleasePurpose(SoundPurpose.LobbyCharacterSe);
            SoundLoader.ReleasePurpose(SoundPurpose.EnviromentSe);
        }

        /// <summary>
        /// アクションシーン用設定のロード
        /// </summary>
        public IObservable<Unit> LoadForAction()
        {
            // Action-scene messages, normal attacks and Skill-category enchants; stage-specific
            // enemies and skills are loaded separately by LoadActionStageResource.
            return SettingLoader
                .RegisterMessage("Action")
                .RegisterMessage("Result")
                .RegisterMessage("Battle")
                .RegisterNormalAttack()
                .RegisterEnchant("Skill")
                .StartLoadAsync();
        }

        /// <summary>
        /// アクションシーンからロビーシーンに行ったときに解放する
        /// </summary>
        public void ClearForAction()
        {
            // Releases loaded sounds except those the SoundLoader treats as common.
            SoundLoader.ReleaseWithoutCommon();
        }

        /// <summary>
        /// ビューア用設定のロード
        /// </summary>
        public IObservable<Unit> LoadForMapViewer()
        {
            // The viewer loads all skills, enemies and enemy AI instead of a stage's subset, and
            // needs no message or quest data.
            return SettingLoader
                .RegisterAppearance()
                .RegisterCharacter()
                .RegisterEnchant("Mastery")
                .RegisterEnchant("SkillCard")
                .RegisterEnchant("Skill")
                .RegisterNormalAttack()
                .RegisterAllSkill()
                .RegisterAllEnemy()
                .RegisterAllEnemyAi()
                .StartLoadAsync();
        }

        /// <summary>
        /// アクション画面で必要なリソースのロード
        /// </summary>
        public IObservable<Unit> LoadActionStageResource(QuestMasterSetting setting, Scene.Action.StageResource resources)
        {
            // Five chained stages, each started only after the previous load finishes: enemy
            // masters and battle skits, then enemy AI, then skills, then derived skills, then
            // assets. Reordering them would make lookups read settings that are not yet loaded.
            return SettingLoader
                .RegisterEnemy(resources.Enemies)
                .RegisterBattleSkit(resources.Skits)
                .StartLoadAsync()
                .ContinueWith(_ =>
                {
                    // Reads each stage enemy's aiGroupId from the enemy master just loaded;
                    // GetOrDefaultMaster supplies a default entry when an ID is missing.
                    var enemyResources =
                        resources.Enemies
                            .Select(x => Enemy.GetOrDefaultMaster(x))
                            .Select(x => x.aiGroupId);

                    // resources.Ais maps to collections of AI group IDs; they are flattened and
                    // merged with the enemies' own groups.
                    var aiResources =
                        resources.Ais
                            .SelectMany(x => x.Value);

                    // Distinct avoids queuing a group twice, and the empty-ID filter drops enemies
                    // whose master has no AI group. For example, enemies with groups A, A and
                    // empty plus an Ais entry of B queue A and B.
                    return SettingLoader
                        .RegisterEnemyAi(enemyResources.Concat(aiResources).Distinct().Where(x => !string.IsNullOrEmpty(x.Value)))
                        .StartLoadAsync();
                })
                .ContinueWith(_ =>
                {
                    // Usable skill IDs come from the AI data loaded in the previous stage, both by
                    // enemy ID and by each extra AI group.
                    var enemyResources = resources.Enemies.SelectMany(x => Enemy.GetUsableSkillIds(x));
                    var aiResources = resources.Ais.SelectMany(x => x.Value).SelectMany(x => Enemy.GetUsableSkillIds(x));

                    // Combines enemy skills, AI skills and the stage's own skill list, removes
                    // duplicates and empty IDs, then loads them.
                    var allSkills = enemyResources
                        .Concat(aiResources)
                        .Concat(resources.Skills)
                        .Distinct()
                        .Where(x => !string.IsNullOrEmpty(x.Value));

                    // Emits the skill list instead of Unit so the next stage can find skills
                    // derived from it.
                    return SettingLoader
                        .RegisterSkill(allSkills)
                        .StartLoadAsync()
                        .Select(x => allSkills);
                })
                .ContinueWith(allSkills =>
                {
                    // Derived skills can only be found after the base skills' timelines are
                    // loaded; they are resolved one level deep, and their own derived skills are
                    // not followed.
                    var derive = GetDeriveSkillIds(allSkills);
                    return SettingLoader
                        .RegisterSkill(derive)
                        .StartLoadAsync()
                        .Select(_ => allSkills.Concat(derive));
                })
                .ContinueWith(allSkills =>
                {
                    // Appearance lookups use the default entry for missing IDs, so each listed
                    // enemy yields a model name.
                    var enemies = resources.Enemies.Select(id => Enemy.GetOrDefaultAppearance(id));
                    
                    var enemyResources = enemies.Select(x => x.model);
                    // Effects come from enemy appearances and every skill's effects, plus the
                    // general special-hit effect, which needs General loaded at title time.
                    var enemyEffectResources = enemies.SelectMany(x => x.GetEffect())
                        .Concat(allSkills.SelectMany(id => Skill.LookupSkillEffects(id)))
                        .Concat(resources.Skills.SelectMany(id => Skill.LookupSkillEffects(id)))
                        .Concat(new[] {General.BattleSetting.SpecialHitEffect});
                    
                    // Motions include every motion of each enemy plus each skill's motions, looked
                    // up with the same true flag used everywhere in this class.
                    var enemyMotionResources = resources.Enemies.SelectMany(id => Enemy.GetAllMotion(id).Values)
                        .Concat(allSkills.SelectMany(id => Skill.LookupSkillMotions(id, true)))
                        .Concat(resources.Skills.SelectMany(id => Skill.LookupSkillMotions(id, true)));

                    // These loads start side by side; none depends on another's result.
                    var modelLoading = AvatarLoader.LoadModelsAsync(enemyResources);
                    var effectLoading = EffectLoader.LoadEffectsAsync(enemyEffectResources);
                    var motionLoading = AnimationLoader.LoadAsync(enemyMotionResources);
                    var mapObjectLoading = MapObjectLoader.LoadAsync(resources.Obstacles);

                    // Skit frames flagged useIcon load a sprite by iconId; the rest load a skit
                    // character by iconId.Value.
                    var skitFrames = resources.Skits.SelectMany(id => BattleSkit.GetFrames(id));

                    var iconResources =
                        skitFrames.Where(x => x.useIcon).Select(frame => frame.iconId);
                    var characterResources =
                        skitFrames.Where(x => !x.useIcon).Select(frame => frame.iconId.Value);

                    var iconLoading = IconLoader.GetSpritesAsync(IconType.SkitCharacter, iconResources);
                    var characterLoading = SkitLoader.LoadCharacterAsync(characterResources);
                    // BGM names come from the quest setting and load under the BGM purpose.
                    var bgmLoading = SoundLoader.LoadAsync(SoundLoader.ResourceCategory.Bgm, setting.GetBgmNames(),
                        SoundPurpose.BGM);
                    // Common SE and voices are keyed by enemy model name, the same sequence used
                    // for model loading.
                    var attackLoading = SoundLoader.LoadCharacterCommonSe(enemyResources, SoundPurpose.DefaultSe);
                    var dameLoading = SoundLoader.LoadCharacterCommonVoice(enemyResources, SoundPurpose.DefaultVoice);

                    // Completes once every listed load, including EffectLoader.Initialize, has
                    // finished.
                    return Observable.WhenAll(
                        EffectLoader.Initialize(),
                        modelLoading,
                        motionLoading,
                        effectLoading,
                        mapObjectLoading,
                        iconLoading,
                        characterLoading,
                        bgmLoading,
                        attackLoading,
                        dameLoading);
                });
        }

        /// <summary>
        /// アクション画面で必要な自キャラのリソースをロードする
        /// </summary>
        public IObservable<Unit> LoadOwnCharacterResource(SyncCharacterStatus[] statuses)
        {
            // Skill settings must load before cut-ins, because CutSceneName is read from the skill
            // setting.
            return LoadSkillSettings(statuses)
                .ContinueWith(skillIds => {
                    // Only special skills whose setting names a cut scene get a cut-in load.
                    var cutInIds = statuses
                        .Select(x => Locator.Instance.Skill.GetOrDefault(x.characterStatus.usableSkill.special.id))
                        .Where(x => !string.IsNullOrEmpty(x.CutSceneName));

                    // Waits for all special cut-ins and reduces the result to Unit so it fits
                    // WhenAll below.
                    var specialCutIn = Observable.WhenAll(cutInIds.Select(x => CutInLoader.Instance.LoadAsync(x.CutSceneName)))
                        .Select(_ => Unit.Default);

                    // Skill-card cut-ins are requested for every card skill of every status, with
                    // no filter on the cut scene name.
                    var skillCardIds = statuses.SelectMany(x =>
                        x.characterStatus.usableSkill.skillCards.Select(y => Locator.Instance.Skill.GetOrDefault(y.skill.id)));

                    var skillCardCutIn = Observable.WhenAll(skillCardIds.Select(x => CutInLoader.Instance.LoadAsync(x.CutSceneName)))
                        .Select(_ => Unit.Default);

                    // The own character also gets cut-ins, which LoadOtherCharacterResource does
                    // not load.
                    return Observable.WhenAll(
                        LoadCharacterResource(statuses, skillIds),
                        specialCutIn,
                        skillCardCutIn);
                });
        }

        /// <summary>
        /// アクション画面で必要な他キャラのリソースをロードする
        /// </summary>
        public IObservable<Unit> LoadOtherCharacterResource(SyncCharacterStatus[] statuses)
        {
            // Other players get the same skill settings and character assets but no cut-ins.
            return LoadSkillSettings(statuses)
                .ContinueWith(skillIds => LoadCharacterResource(statuses, skillIds));
        }

        /// <summary>
        /// アクション画面で必要なキャラのリソースをロードする
        /// </summary>
        private IObservable<Unit> LoadCharacterResource(SyncCharacterStatus[] statuses, IEnumerable<SkillID> skillIds)
        {
            // Appearance is found by each status's masterId; model names then key the model, SE
            // and voice loads.
            var characters = statuses.Select(x => Locator.Instance.Character.GetOrDefaultAppearance(x.characterStatus.masterId));
            var characterResources = characters.Select(x => x.model);

            // Motions and effects combine each appearance's own entries with those of every skill
            // ID passed in, including derived skills.
            var motionResources = characters.SelectMany(x => x.GetMotion().Values)
                .Concat(skillIds.SelectMany(x => Skill.LookupSkillMotions(x, true)));
            var effectResources = characters.SelectMany(x => x.GetEffect())
                .Concat(skillIds.SelectMany(x => Skill.LookupSkillEffects(x)));

            var modelLoading = AvatarLoader.LoadModelsAsync(characterResources);
            var motionLoading = AnimationLoader.LoadAsync(motionResources);
            var effectLoading = EffectLoader.LoadEffectsAsync(effectResources);
            var attackLoading = SoundLoader.LoadCharacterCommonSe(characterResources, SoundPurpose.DefaultSe);
            var dameLoading = SoundLoader.LoadCharacterCommonVoice(characterResources, SoundPurpose.DefaultVoice);

            // Card-skill SE and voice use only the skill-card IDs, not normal attacks, special,
            // flick or change.
            var allSkillIds = statuses.SelectMany(status =>
                status.characterStatus.usableSkill.skillCards.Select(card => card.skill.id));

            var cardSkillSeLoading = SoundLoader.LoadCardSkillSe(allSkillIds);
            var cardSkillVoiceLoading = SoundLoader.LoadCardSkillVoice(allSkillIds);

            return Observable.WhenAll(
                modelLoading,
                motionLoading,
                effectLoading,
                attackLoading,
                cardSkillSeLoading,
                dameLoading,
                cardSkillVoiceLoading);
        }

        /// <summary>
        /// 自／他キャラ共通のスキルに関する設定ロードを行う
        /// </summary>
        private IObservable<IEnumerable<SkillID>> LoadSkillSettings(SyncCharacterStatus[] statuses)
        {
            // Two-phase load: first every usable skill, then skills derived from their loaded
            // timelines and enchants. The combined list is returned so callers can load the
            // matching assets.
            var allSkills = statuses.SelectMany(x => GetUsableSkillIds(x.characterStatus.usableSkill));
            return SettingLoader
                .RegisterSkill(allSkills)
                .StartLoadAsync()
                .ContinueWith(unit =>
                {
                    // Reads the timelines of the skills just loaded, so it must run inside
                    // ContinueWith.
                    var derive = GetDeriveSkillIds(allSkills);

                    return SettingLoader
                        .RegisterSkill(derive)
                        .StartLoadAsync()
                        .Select(_ => allSkills.Concat(derive));
                });
        }

        /// <summary>
        /// Loads effects for the given skills plus extra effect IDs; skill settings must already be
        /// loaded for the lookup. ToArray fixes the list before loading starts.
        /// </summary>
        public IObservable<Unit> LoadViewerCharacterEffects(IEnumerable<string> effectIds, IEnumerable<SkillID> usableSkills)
        {
            var effectResources = usableSkills.SelectMany(id => Skill.LookupSkillEffects(id));

            var allResources = effectResources.Concat(effectIds).ToArray();
            return EffectLoader.LoadEffectsAsync(allResources)
                .Select(_ => Unit.Default);
        }

        /// <summary>
        /// Collects motion names used by all skills of one AI group into a set, so each name
        /// appears once.
        /// </summary>
        public static HashSet<string> GetEnemyExtraMotions(AiGroupId enemyAiGroupId)
        {
            var skillIds = Locator.Instance.Enemy.GetUsableSkillIds(enemyAiGroupId);
            return new HashSet<string>(
                skillIds.Select(x => Locator.Instance.Skill.LookupSkillMotions(x, true))
                    .SelectMany(x => x)
            );
        }

        /// <summary>
        /// Distinct comes before ToDictionary because duplicate keys would make ToDictionary throw;
        /// each key maps to itself.
        /// </summary>
        public static Dictionary<string, string> GetCharacterSkillMotionNames(PlayerUsableSkill usableSkill)
        {
            var motionNames = GetUsableSkillIds(usableSkill)
                .SelectMany(x => Locator.Instance.Skill.LookupSkillMotions(x, true))
                .Distinct();

            return motionNames.ToDictionary(k => k, v => v);
        }
        
        /// <summary>
        /// ToList copies the normal attack IDs into a new list, so adding below leaves the input
        /// unchanged. For example, 3 normal attacks and 2 skill cards give 3 + special + flick +
        /// change + 2 = 8 IDs, possibly with repeats.
        /// </summary>
        private static List<SkillID> GetUsableSkillIds(PlayerUsableSkill usable)
        {
            var skillIds = usable.normalAttack.ToList();
            skillIds.Add(usable.special.id);
            skillIds.Add(usable.flick.id);
            skillIds.Add(usable.change.id);
            for (var i = 0; i < usable.skillCards.Length; i++)
            {
                skillIds.Add(usable.skillCards[i].skill.id);
            }

            return skillIds;
        }
        
        private static IEnumerable<SkillID> GetDeriveSkillIds(IEnumerable<SkillID> src)
        {
            // Each timeline action can name a skill to run when a condition is met and one when it
            // fails; both are collected, and empty ones are filtered out at the end.
            var derivedActionIds = src
                .SelectMany(id =>
                {
                    var setting = Locator.Instance.Skill.GetOrDefault(id);
                    return setting.Timeline.Actions
                        .SelectMany(action => new[]
                        {
                            action.AttackType.ConditionAttainmentSkillId,
                            action.AttackType.ConditionFailureSkillId
                        });
                });

            // Enchants attached to timeline actions can launch skills too; each enchant is
            // resolved through GetEnchantLaunchableSkillIds.
            var derivedEnchantIds = src
                .SelectMany(id =>
                {
                    var setting = Locator.Instance.Skill.GetOrDefault(id);
                    return setting.Timeline.Actions.SelectMany(x => x.EnchantIds)
                        .SelectMany(GetEnchantLaunchableSkillIds);
                });

            // Dropping empty IDs removes actions without a conditional skill; Distinct avoids
            // loading the same derived skill twice.
            return derivedActionIds.Concat(derivedEnchantIds).Distinct().Where(x => !string.IsNullOrEmpty(x.Value));
        }

        /// <summary>
        /// Maps one enchant to the skill IDs it can launch; it needs the enchant settings loaded,
        /// and an unknown enchant yields nothing.
        /// </summary>
        private static IEnumerable<SkillID> GetEnchantLaunchableSkillIds(EnchantID id)
        {
            var enchant = Locator.Instance.Enchant.GetOrDefault(id);

            if (enchant == null)
            {
                return Enumerable.Empty<SkillID>();
            }

            // The launched ID is read from index 1 of the enchant's values for every category that
            // launches something.
            switch (enchant.Category)
            {
                // Launches a skill directly, so the value is used as a skill ID.
                case EnchantCategory.KAIKETSUKO:
                    // スキルを直接発動する
                    // kaiketsuko は他の発動物と異なり発動物をすべて取得したいとのこと
                    var kaiketsukoSkillId = new SkillID(enchant.Values.ToString(1));
                    return new[] {kaiketsukoSkillId};
                // Value 1 names a normal attack; all its skills are returned, or nothing if that
                // normal attack is not loaded.
                case EnchantCategory.ENCHANT_TRIGGER:
                    // エンチャントを発動する
                    var normalAttackId = new NormalAttackID(enchant.Values.ToString(1));
                    var normalAttackSetting = Locator.Instance.NormalAttack.GetOrDefault(normalAttackId);
                    if (normalAttackSetting != null)
                    {
                        return normalAttackSetting.skills;
                    }
                    // Leaving the switch reaches the final empty return.
                    break;

                // Value 1 names another enchant, resolved recursively until an enchant of another
                // category or a missing one ends the chain.
                case EnchantCategory.RIBOUND:
                    return GetEnchantLaunchableSkillIds(new EnchantID(enchant.Values.ToString(1)));
                
                // 効果範囲を独自に計算しているエンチャントは除外する
                case EnchantCategory.AWAKENING_SPECIAL:
                    // 覚醒ルチェで必殺技（固定）を打つエンチャントなので効果範囲の計算は無いため除外・・・のはずだったが
                    // 瓦礫が投げられるのはわかりやすいので復活
                    var awakenSpecialId = new SkillID(enchant.Values.ToString(1));
                    return new[] {awakenSpecialId};
                // This category and any unlisted ones launch nothing that needs loading.
                case EnchantCategory.LUCE_AWAKENING:
                default:
                    return Enumerable.Empty<SkillID>();
            }

            return Enumerable.Empty<SkillID>();
        }
        
        /// <summary>
        /// Same distinct name-to-itself dictionary as GetCharacterSkillMotionNames, but for any
        /// skill list.
        /// </summary>
        public static Dictionary<string, string> GetSkillMotionNames(IEnumerable<SkillID> skillIds)
        {
            var motionNames = skillIds.SelectMany(id => Locator.Instance.Skill.LookupSkillMotions(id, true))
                .Distinct();
            return motionNames.ToDictionary(k => k, v => v);
        }

        /// <summary>
        /// Completes at once with a single Unit; enemyId is not read.
        /// </summary>
        public IObservable<Unit> LoadDebugEnemyResource(string enemyId)
        {
            return Observable.ReturnUnit();
        }

        /// <summary> 読み込んでいない会話ファイルを読み込む </summary>
        public IObservable<Unit> LoadMessage(string josnName)
        {
            // Loads one more message file on demand, by name, through the shared loader.
            return SettingLoader
                .RegisterMessage(josnName)
                .StartLoadAsync();
        }
    }
}
