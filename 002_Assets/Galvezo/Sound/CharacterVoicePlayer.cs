/*
 * Plays character voice cues by building each cue name from a character id and a per-category
 * format, then handing it to SoundManager. Common voices go through PlayVoice when there is no
 * positive delay and through DelayedPlay on the voice category otherwise. Skill voices always use
 * DelayedPlay. The public common-voice overloads take a master id, drop everything up to its first
 * underscore to get the character id, and then call the private string-based method. Each call
 * returns SoundManager's playback id, or 0 when the category has no format.
 */
using System;
using SolteRex;
using System.Collections.Generic;
using Galvezo.Utility;

namespace Galvezo.Sound
{
    public static class CharacterVoicePlayer
    {
        public enum CommonCharacterVoiceCategory
        {
            QuestStart,
            GetCharacter,
            LevelUp,
            PowerUpSucces,
            PowerUpLimitBreak,
            PowerUpAwaken,
            ChangeAppearace,
            Down,
            Dead,
            Failure,
            Victory,
        }

        /// <summary>
        /// Every enum value has an entry, so the lookup misses only for a value cast from an
        /// out-of-range integer. Example: LevelUp with character id "abc" gives the cue
        /// "abc_Result_Level_vo".
        /// </summary>
        private static Dictionary<CommonCharacterVoiceCategory, string> commonVoiceNameFormats = new Dictionary<CommonCharacterVoiceCategory, string>()
        {
            {CommonCharacterVoiceCategory.QuestStart, "{0}_Quest_Start_vo"},
            {CommonCharacterVoiceCategory.GetCharacter, "{0}_Unlock_Char_vo"},
            {CommonCharacterVoiceCategory.LevelUp, "{0}_Result_Level_vo"},
            {CommonCharacterVoiceCategory.PowerUpSucces, "{0}_Powerup_Success_vo"},
            {CommonCharacterVoiceCategory.PowerUpLimitBreak, "{0}_Powerup_Genkai_vo"},
            {CommonCharacterVoiceCategory.PowerUpAwaken, "{0}_Powerup_Kakusei_vo"},
            {CommonCharacterVoiceCategory.ChangeAppearace, "{0}_Change_vo"},
            {CommonCharacterVoiceCategory.Down, "{0}_Down_vo"},
            {CommonCharacterVoiceCategory.Dead, "{0}_Dmg_vo"},
            {CommonCharacterVoiceCategory.Failure, "{0}_Dead_vo"},
            {CommonCharacterVoiceCategory.Victory, "{0}_Win_vo"},
        };

        /// <summary>
        /// Appends "vo" directly to the id, so the caller's id must carry any separator.
        /// SkillSoundPlayer passes an id that ends in an underscore.
        /// </summary>
        private static readonly string skillVoiceFormat = "{0}vo";

        private static uint PlayCharacterCommonVoice(string characterId, CommonCharacterVoiceCategory category, float delaySec = -1.0f)
        {
            if (!commonVoiceNameFormats.ContainsKey(category))
            {
                return 0;
            }

            // The default of -1, zero and any negative delay all play at once through PlayVoice.
            if (delaySec > 0.0f)
            {
                return SoundManager.Instance.DelayedPlay(PlayerCategory.Voice,
                                 string.Format(commonVoiceNameFormats[category], characterId), delaySec);
            }

            return SoundManager.Instance.PlayVoice(string.Format(commonVoiceNameFormats[category], characterId));
        }
        
        public static uint PlayCharacterSkillVoice(string skillId, float delaySec)
        {
            return SoundManager.Instance.DelayedPlay(PlayerCategory.Voice, string.Format(skillVoiceFormat, skillId), delaySec);
        }

        public static uint PlayCharacterCommonVoice(CharacterMasterId characterMasterId, CommonCharacterVoiceCategory category, float delaySec = -1.0f)
        {
            var characterId = GetCharacterId(characterMasterId);
            return PlayCharacterCommonVoice(characterId, category, delaySec);
        }
        
        public static uint PlayCharacterCommonVoiceWithMasterId(string characterMasterId, CommonCharacterVoiceCategory category, float delaySec = -1.0f)
        {
            var characterMasterIdWrapper = new CharacterMasterId(characterMasterId);
            var characterId = GetCharacterId(characterMasterIdWrapper);
            return PlayCharacterCommonVoice(characterId, category, delaySec);
        }

        /// <summary>
        /// Example: "abc_def_1" gives "def_1". With no underscore, IndexOf returns -1, so
        /// Substring(0) returns the whole value.
        /// </summary>
        private static string GetCharacterId(CharacterMasterId masterId)
        {
            var startIndex = masterId.Value.IndexOf('_');
            return masterId.Value.Substring(startIndex + 1);
        }
    }
}
