/*
 * Holds character status settings and a bundle that groups the master, status and appearance
 * holders behind one set of lookups. StatusSettingHolder mirrors MasterSettingHolder, pairing
 * StatusSettingDeserializer with a key-value cache. SettingHolderBundle forwards each call to the
 * matching holder. The one lookup that combines them resolves a master id to its appearance id,
 * then reads the appearance holder.
 */
using System.Collections.Generic;
using Galvezo.Generic.Appearance;
using SolteRex;

namespace Galvezo.Generic.Character
{
    public class StatusSettingHolder : AbstractKeyValueSettingHolder<string, CharacterStatusSetting>
    {
        public StatusSettingHolder(string key) : base(key, new StatusSettingDeserializer())
        {
        }

        /// <summary>
        /// Returns null for an id not in the cache, and logs an error naming the id only when it is
        /// non-empty.
        /// </summary>
        public CharacterStatusSetting GetOrDefault(string statusId)
        {
            if(!Cache.ContainsKey(statusId))
            {
                if(!string.IsNullOrEmpty(statusId))
                {
                    UnityEngine.Debug.LogErrorFormat("{0} -> 存在しないStatusIdです。", statusId);
                }
                return null;
            }
            return Cache[statusId];
        }
    }

    /// <summary>
    /// Shares three holders passed in by the caller; Clear empties all three, so later lookups see
    /// whatever the holders hold after clearing.
    /// </summary>
    public class SettingHolderBundle
    {
        private MasterSettingHolder master;
        private StatusSettingHolder status;
        private CharacterSettingHolder appearance;

        public SettingHolderBundle(MasterSettingHolder master, StatusSettingHolder status, CharacterSettingHolder appearance)
        {
            this.master = master;
            this.status = status;
            this.appearance = appearance;
        }

        public void Clear()
        {
            master.Clear();
            status.Clear();
            appearance.Clear();
        }

        public bool Contains(string masterId)
        {
            return master.Contains(masterId);
        }

        public IEnumerable<CharacterMasterSetting> GetAllSetting()
        {
            return master.GetAllSetting();
        }

        public IEnumerable<CharacterAppearanceSetting> GetAllAppearance()
        {
            return appearance.Settings;
        }

        public CharacterMasterSetting GetOrDefaultMaster(string masterId)
        {
            return master.GetOrDefaul(masterId);
        }

        public CharacterStatusSetting GetOrDefaultStatus(string statusId)
        {
            return status.GetOrDefault(statusId);
        }

        /// <summary>
        /// Two-step lookup: master id to CharacterMasterSetting, then its appearanceId to the
        /// appearance holder. A missing master returns null (and logs through the master holder)
        /// before the appearance holder is asked.
        /// </summary>
        public CharacterAppearanceSetting GetOrDefaultAppearance(string masterId)
        {
            var master = GetOrDefaultMaster(masterId);
            if(master == null)
            {
                return null;
            }
            return GetOrDefaultAppearance(master.appearanceId);
        }

        /// <summary>
        /// Overload taking an AppearanceId directly; the string overload above funnels into this
        /// one.
        /// </summary>
        public CharacterAppearanceSetting GetOrDefaultAppearance(AppearanceId appearanceId)
        {
            return appearance.GetOrDefault(appearanceId);
        }
    }
}
