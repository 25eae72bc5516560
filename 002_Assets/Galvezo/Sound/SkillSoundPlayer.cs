/*
 * Plays the voice and effect cues for a skill and keeps their playback ids per broadcaster, so a
 * later Stop for that broadcaster can cut both. Each Play replaces the broadcaster's entry, and
 * the earlier ids are forgotten rather than stopped.
 */
using Galvezo.Utility;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Galvezo.Sound
{
    public class SkillSoundPlayer : Singleton<SkillSoundPlayer>
    {
        private struct SkillSoundPlaybackIds
        {
            public uint sePlaybackId;
            public uint voicePlaybackId;
        }
        
        private Dictionary<Battle.Broadcaster, SkillSoundPlaybackIds> skillSoundPlaybackList = new Dictionary<Battle.Broadcaster, SkillSoundPlaybackIds>();
        
        private static readonly string seFormat = "{0}se";

        public SkillSoundPlayer(){}
        
        public void Play(string skillId, float delaySec, Battle.Broadcaster broadcaster)
        {
            // Trims off the part after the last underscore. For example, "abc_01" gives "abc_", so
            // the cues become "abc_vo" and "abc_se". With no underscore, the whole id is trimmed
            // to an empty string.
            var characterId = skillId.TrimEnd(skillId.Split('_').Last().ToArray());

            var soundIds = new SkillSoundPlaybackIds();
            
            soundIds.voicePlaybackId = CharacterVoicePlayer.PlayCharacterSkillVoice(characterId, delaySec);
            soundIds.sePlaybackId = SoundManager.Instance.DelayedPlay(PlayerCategory.GameSe, string.Format(seFormat, characterId), delaySec);

            if (skillSoundPlaybackList.ContainsKey(broadcaster))
            {
                skillSoundPlaybackList[broadcaster] = soundIds;
            }
            else
            {
                skillSoundPlaybackList.Add(broadcaster, soundIds);
            }
        }

        public void Stop(Battle.Broadcaster broadcaster)
        {
            if (skillSoundPlaybackList.ContainsKey(broadcaster))
            {
                SoundManager.Instance.Stop(skillSoundPlaybackList[broadcaster].sePlaybackId);
                SoundManager.Instance.Stop(skillSoundPlaybackList[broadcaster].voicePlaybackId);
            }
        }

        public void Dispose()
        {
            // Clears the ids without stopping any sound.
            skillSoundPlaybackList.Clear();
        }
    }
}
