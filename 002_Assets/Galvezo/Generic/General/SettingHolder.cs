/*
 * Holds the general settings. Add parses one JSON body and copies each section into its own
 * read-only property, and a single flag records that this has happened. The id passed to IsLoaded
 * is ignored, so the holder reports loaded after any body. Clear resets only the flag, and the
 * properties keep their last values until the next Add replaces them.
 */
namespace Galvezo.Generic.General
{
    public class SettingHolder : ISettingHolder
    {
        bool loaded;
        Deserializer deserializer = new Deserializer();

        public SettingHolder(string key)
        {
            Key = key;
        }

        public void Clear()
        {
            loaded = false;
        }

        public bool IsLoaded(string id)
        {
            return loaded;
        }

        /// <summary>
        /// The flag is set before parsing, and jsonName is not used. The gasha section contributes
        /// only its release URL.
        /// </summary>
        public void Add(string jsonName, string body)
        {
            loaded = true;
            var s = deserializer.Deserialize(body);
            GashaUrl = s.Gasha.UrlRelease;
            BattleSetting = s.Battle;
            BattleSkitSetting = s.BattleSkit;
            ImmuneSetting = s.Immune;
            LobbySetting = s.Lobby;
            ExchangeSetting = s.Exchange;
            AutoPlaySetting = s.AutoPlay;
            ItemLimitSetting = s.ItemLimit;
            // Both quest arrays are wrapped in new setting objects on every Add.
            MemoryQuestEpisodeOrder = new MemoryQuestEpisodeOrderSetting(s.Quest.EpisodeOrder);
            ReviewGuidSkitQuest = new ReviewGuidSkitQuestSeting(s.Quest.ReviewGuideSkit);
        }

        public string Key { get; private set; }

        public string GashaUrl { get; private set; }

        public GeneralBattleSetting BattleSetting { get; private set; }
        public GeneralBattleSkitSetting BattleSkitSetting { get; private set; }
        
        public GeneralImmuneSetting ImmuneSetting { get; private set; }

        public GeneralLobbySetting LobbySetting { get; private set; }
        public GeneralExchangeSetting ExchangeSetting { get; private set; }

        public GeneralAutoPlaySetting AutoPlaySetting { get; private set; }

        public MemoryQuestEpisodeOrderSetting MemoryQuestEpisodeOrder { get; private set; }

        public ReviewGuidSkitQuestSeting ReviewGuidSkitQuest { get; private set; }

        public GeneralItemLimitSetting ItemLimitSetting { get; private set; }
    }
}
