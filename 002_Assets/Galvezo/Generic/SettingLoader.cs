/*
 * Collects the names of setting files that callers ask for and downloads them in one batch. Each
 * downloaded key/value pair goes into the holder registered under that file's key. Callers
 * register holders first, then chain Register calls that queue request names, skipping any id the
 * matching holder reports as loaded, and finally subscribe to StartLoadAsync. The RegisterAll
 * calls postpone their ids: StartLoadAsync first fetches one JSON id list per such entry, queues
 * those ids, and then hands every pending name to the downloader. Both pending collections are
 * emptied when a load starts, so one loader can serve several rounds.
 */
namespace Galvezo.Generic {
    using Galvezo.Network.CacheServer;
    using SolteRex.Action;
    using SolteRex;
    using System;
    using System.Linq;
    using System.Collections.Generic;
    using UniRx;
    using LitJson;

    public class SettingLoader : IDisposable {
        /// <summary>
        /// Kept for the id-list requests in LoadAllIds; the downloader keeps its own copy, and
        /// SetBaseUri updates both.
        /// </summary>
        string baseUri;
        SettingFileDownloader requestSender;
        /// <summary>
        /// Maps an id-list file name to the callback that queues each listed id. Because it is
        /// keyed, repeating a RegisterAll call replaces its entry instead of adding a second fetch.
        /// </summary>
        Dictionary<string, Action<string>> requestAllIds = new Dictionary<string, Action<string>> ();
        /// <summary>
        /// Request names waiting for the next batch, either plain file names or ids passed through
        /// a format string.
        /// </summary>
        List<string> allRequests = new List<string> ();
        /// <summary>
        /// AddRequest indexes this directly, so a holder must be registered for a key before any
        /// Register call that uses that key, or a KeyNotFoundException is thrown.
        /// </summary>
        Dictionary<string, ISettingHolder> settingHolders = new Dictionary<string, ISettingHolder> ();

        /// <summary>
        /// Holds the per-holder subscriptions, so Dispose stops every holder from receiving further
        /// data.
        /// </summary>
        CompositeDisposable disposables = new CompositeDisposable ();

        public SettingLoader (string baseUri) {
            // The downloader must exist before SetBaseUri runs, because SetBaseUri forwards the
            // address to it.
            requestSender = new SettingFileDownloader (baseUri);
            SetBaseUri(baseUri);
        }

        /// <summary>
        /// A live view of the dictionary, so holders registered later also appear here.
        /// </summary>
        public IEnumerable<ISettingHolder> Holders { get { return settingHolders.Values; } }

        public void SetBaseUri(string baseUri) {
            this.baseUri = baseUri;
            requestSender.SetBaseUri (baseUri);
        }

        public void Dispose() {
            disposables.Dispose ();
        }

        public void RegisterSettingHolder(ISettingHolder holder) {
            // A second holder with the same key is ignored, and the first one keeps receiving
            // data.
            if (settingHolders.ContainsKey (holder.Key)) {
                return;
            }

            settingHolders.Add (holder.Key, holder);
            // Pairs that the downloader publishes under this holder's key are added to the holder
            // as they arrive.
            requestSender.GetObservable (holder.Key).Subscribe (pair => {
                holder.Add (pair.Key, pair.Value);
            }).AddTo (disposables);
        }

        public IObservable<Unit> StartLoadAsync() {
            // Snapshot, then clear, so RegisterAll calls made while this load runs wait for the
            // next StartLoadAsync.
            var allIds = requestAllIds.ToArray ();
            requestAllIds.Clear ();
            // All id lists are requested together, and the batch download starts only after every
            // one of them has finished.
            return Observable
                .WhenAll (allIds.Select (x => LoadAllIds (x.Key, x.Value)))
                .ContinueWith(LoadAllRequests);
        }

        /// <summary>
        /// Downloads jsonName from baseUri, parses the body as a string array and passes each entry
        /// to register. For example, a list of two enemy ids queues two formatted enemy requests,
        /// minus any already loaded.
        /// </summary>
        IObservable<Unit> LoadAllIds(string jsonName, Action<string> register) {
            return new SingleRequestSender (baseUri, jsonName)
                .Send ()
                .Select (body => {
                    foreach (var id in JsonHelper.FromJson<string> (body)) {
                        register (id);
                    }
                    return Unit.Default;
            });
        }

        IObservable<Unit> LoadAllRequests(Unit _) {
            // Create delays the snapshot until subscription, which happens after the id-list
            // callbacks have queued their ids.
            return Observable.Create<Unit> (observer => {
                var requestIds = allRequests.ToArray ();
                allRequests.Clear ();

                return requestSender.StartLoadAsync (requestIds)
                    .Subscribe (count => {
                        // Only a count of zero ends the load, with one Unit followed by
                        // completion. Other counts are ignored, so nothing is emitted until zero
                        // arrives.
                        if (count == 0) {
                            if (requestSender.HasError) {
                            }
                            observer.OnNext(Unit.Default);
                            observer.OnCompleted ();
                        }
                });
            });
        }

        /// <summary>
        /// The id itself is queued as the request name unless the holder for key already reports it
        /// as loaded.
        /// </summary>
        void AddRequest(string key, string id) {
            if (settingHolders [key].IsLoaded (id)) {
                return;
            }
            allRequests.Add (id);
        }

        /// <summary>
        /// The loaded check uses the raw id, while the queued name is the format applied to that
        /// id.
        /// </summary>
        void AddRequest(string key, string id, string format) {
            if (settingHolders [key].IsLoaded (id)) {
                return;
            }
            allRequests.Add (string.Format(format, id));
        }

        /// <summary>
        /// Here the file name serves as both the holder key and the request name.
        /// </summary>
        public SettingLoader RegisterGeneral() {
            AddRequest (JsonNames.General, JsonNames.General);
            return this;
        }

        /// <summary>
        /// The message id is built with MessageFormat and checked as loaded under that formatted
        /// value before it is queued for the message holder.
        /// </summary>
        public SettingLoader RegisterMessage(string key) {
            var id = string.Format (JsonNames.MessageFormat, key);
            if (!settingHolders [JsonNames.MessageKey].IsLoaded (id)) {
                AddRequest (JsonNames.MessageKey, id);
            }
            return this;
        }
			
        public SettingLoader RegisterNgWord() {
            AddRequest (JsonNames.NgWords, JsonNames.NgWords);
            AddRequest (JsonNames.SafeWords, JsonNames.SafeWords);
            return this;
        }



        public SettingLoader RegisterAppearance() {
            AddRequest (JsonNames.CharacterAppearance, JsonNames.CharacterAppearance);
            AddRequest (JsonNames.EnemyAppearance, JsonNames.EnemyAppearance);
            return this;
        }

        public SettingLoader RegisterCharacter() {
            AddRequest (JsonNames.CharacterMaster, JsonNames.CharacterMaster);
            AddRequest (JsonNames.CharacterStatus, JsonNames.CharacterStatus);
            return this;
        }



        /// <summary>
        /// Also used as the Action&lt;string&gt; callback that RegisterAllEnemy stores, so listed
        /// ids go through the same formatting.
        /// </summary>
        void RegisterEnemy(string id) {
            AddRequest (JsonNames.EnemyMasterKey, id, JsonNames.EnemyMasterFormat);
        }

        public SettingLoader RegisterEnemy(IEnumerable<string> requests) {
            foreach (var id in requests) {
                RegisterEnemy (id);
            }
            return this;
        }

        public SettingLoader RegisterAllEnemy() {
            // Nothing is queued yet; during StartLoadAsync the enemy id list is fetched and each
            // id is passed to RegisterEnemy.
            requestAllIds [JsonNames.EnemyMasterKey] = RegisterEnemy;
            return this;
        }

        void RegisterEnemyAi(string id) {
            AddRequest (JsonNames.EnemyAiKey, id, JsonNames.EnemyAiFormat);
        }

        /// <summary>
        /// Each AiGroupId is unwrapped to its string Value before being formatted.
        /// </summary>
        public SettingLoader RegisterEnemyAi(IEnumerable<AiGroupId> requests) {
            foreach (var id in requests) {
                RegisterEnemyAi (id.Value);
            }
            return this;
        }

        public SettingLoader RegisterAllEnemyAi() {
            // Like RegisterAllEnemy, this defers the AI ids until StartLoadAsync reads their list.
            requestAllIds [JsonNames.EnemyAiKey] = RegisterEnemyAi;
            return this;
        }

        public SettingLoader RegisterLobbyNpc() {
            AddRequest (JsonNames.LobbyNpc, JsonNames.LobbyNpc);
            return this;
        }



        void RegisterSkill(string id) {
            AddRequest (JsonNames.SkillKey, id, JsonNames.SkillFormat);
        }

        /// <summary>
        /// Each SkillID is unwrapped to its Value and queued with the skill format.
        /// </summary>
        public SettingLoader RegisterSkill(IEnumerable<SkillID> requests) {
            foreach (var id in requests) {
                RegisterSkill (id.Value);
            }
            return this;
        }

        public SettingLoader RegisterAllSkill() {
            // Skill ids are queued only once StartLoadAsync has fetched the skill id list.
            requestAllIds [JsonNames.SkillKey] = RegisterSkill;
            return this;
        }

        /// <summary>
        /// Unlike the other formatted kinds, this one has a public single-id overload.
        /// </summary>
        public SettingLoader RegisterSkillCard(string id) {
            AddRequest (JsonNames.SkillCardKey, id, JsonNames.SkillCardFormat);
            return this;
        }

        public SettingLoader RegisterSkillCard(IEnumerable<string> requests) {
            // Distinct drops repeats within this call only; the list overload for any other kind
            // queues a repeated id once per occurrence.
            foreach (var id in requests.Distinct()) {
                RegisterSkillCard (id);
            }
            return this;
        }

        /// <summary>
        /// Follows the RegisterMessage pattern, with the enchant format and holder.
        /// </summary>
        public SettingLoader RegisterEnchant(string key) {
            var id = string.Format (JsonNames.EnchantFormat, key);
            if (!settingHolders [JsonNames.EnchantKey].IsLoaded (id)) {
                AddRequest (JsonNames.EnchantKey, id);
            }
            return this;
        }

        public SettingLoader RegisterEnchantApplyOrder() {
            AddRequest (JsonNames.EnchantApplyOrder, JsonNames.EnchantApplyOrder);
            return this;
        }

        public SettingLoader RegisterMastery() {
            AddRequest (JsonNames.Mastery, JsonNames.Mastery);
            return this;
        }

        public SettingLoader RegisterGokui() {
            AddRequest (JsonNames.Gokui, JsonNames.Gokui);
            return this;
        }

        public SettingLoader RegisterNormalAttack() {
            AddRequest (JsonNames.NormalAttack, JsonNames.NormalAttack);
            return this;
        }

        /// <summary>
        /// Quest data comes from four files, each with its own holder key.
        /// </summary>
        public SettingLoader RegisterQuest() {
            AddRequest (JsonNames.QuestMaster, JsonNames.QuestMaster);
            AddRequest (JsonNames.QuestSchedule, JsonNames.QuestSchedule);
            AddRequest (JsonNames.QuestDrop, JsonNames.QuestDrop);
            AddRequest (JsonNames.QuestIteration, JsonNames.QuestIteration);
            return this;
        }

        void RegisterQuestSkit(string id) {
            AddRequest (JsonNames.QuestSkitKey, id, JsonNames.QuestSkitFormat);
        }

        /// <summary>
        /// Queues a single skit, formatted with the quest skit format.
        /// </summary>
        public SettingLoader RegisterQuestSkit(SkitID id) {
            RegisterQuestSkit (id.Value);
            return this;
        }

        void RegisterBattleSkit(string id) {
            AddRequest (JsonNames.BattleSkitKey, id, JsonNames.BattleSkitFormat);
        }

        public SettingLoader RegisterBattleSkit(BattleSkitId id) {
            RegisterBattleSkit (id.Value);
            return this;
        }
        /// <summary>
        /// Same as the single overload, applied to each id in order.
        /// </summary>
        public SettingLoader RegisterBattleSkit(IEnumerable<BattleSkitId> requests) {
            foreach (var id in requests) {
                RegisterBattleSkit (id.Value);
            }
            return this;
        }

        public SettingLoader RegisterMission() {
            AddRequest (JsonNames.Mission, JsonNames.Mission);
            return this;
        }

        public SettingLoader RegisterCampaign() {
            AddRequest (JsonNames.Campaign, JsonNames.Campaign);
            return this;
        }

        /// <summary>
        /// Queues one strengthening file and two limit-break files, each checked against its own
        /// holder.
        /// </summary>
        public SettingLoader RegisterStrengthening() {
            AddRequest (JsonNames.StrengtheningMaterial, JsonNames.StrengtheningMaterial);
            AddRequest (JsonNames.LimitBreakMaterial, JsonNames.LimitBreakMaterial);
            AddRequest (JsonNames.LimitBreakCost, JsonNames.LimitBreakCost);
            return this;
        }

        public SettingLoader RegisterLimitLeve() {
            AddRequest (JsonNames.LimitBreakStage, JsonNames.LimitBreakStage);
            return this;
        }

        public SettingLoader RegisterAwaken() {
            AddRequest (JsonNames.CharacterAwaken, JsonNames.CharacterAwaken);
            return this;
        }

        /// <summary>
        /// Queues character and skill card experience tables together, so all four holders must be
        /// registered.
        /// </summary>
        public SettingLoader RegisterExperiencePoint() {
            AddRequest (JsonNames.CharacterNeedsExp, JsonNames.CharacterNeedsExp);
            AddRequest (JsonNames.SkillCardNeedsExp, JsonNames.SkillCardNeedsExp);
            AddRequest(JsonNames.SkillCardAdditionExp, JsonNames.SkillCardAdditionExp);
            AddRequest(JsonNames.SkillCardBonusCoefficient, JsonNames.SkillCardBonusCoefficient);
            return this;
        }

        public SettingLoader RegisterGrowth() {
            AddRequest(JsonNames.CharacterGrowthCoef, JsonNames.CharacterGrowthCoef);
            return this;
        }

        /// <summary>
        /// Queues three combat power coefficient files, each under its own holder key.
        /// </summary>
        public SettingLoader RegisterCombatPower() {
            AddRequest (JsonNames.CombatPowerStatusCoef, JsonNames.CombatPowerStatusCoef);
            AddRequest (JsonNames.CombatPowerCharacterSkillLevelCoef, JsonNames.CombatPowerCharacterSkillLevelCoef);
            AddRequest (JsonNames.CombatPowerCardSkillLevelCoef, JsonNames.CombatPowerCardSkillLevelCoef);
            return this;
        }

        /// <summary>
        /// Queues the store product file under its own key.
        /// </summary>
        public SettingLoader RegisterStoreProducts() {
            AddRequest(JsonNames.StoreProducts, JsonNames.StoreProducts);
            return this;
        }
    }
}
