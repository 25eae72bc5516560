/*
 * Owns one player per sound category and routes play, stop, volume, pause and lookup calls to
 * them. Play resolves the cue sheet through SoundLoader, reads the category volume from the shared
 * Volume object, and passes both to the category's player. Calls that carry only a playback id go
 * to every player, and each one ignores ids it does not own. BGM queries cast the Bgm entry to
 * FadePlayer, so that entry must stay a FadePlayer or a subclass.
 */
using System.Collections.Generic;
using Galvezo.Asset;

namespace Galvezo.Sound
{
    internal class PlayerBundle
    {
        private Volume volume;

        /// <summary>
        /// Bgm and environment sounds use FadePlayer, which keeps one tracked playback and ignores
        /// a repeat request for the same cue. Skit voice uses SinglePlayer.
        /// </summary>
        private Dictionary<PlayerCategory, IPlayer> players = new Dictionary<PlayerCategory, IPlayer>
        {
            {PlayerCategory.Bgm, new FadePlayer()},
            {PlayerCategory.SystemSe, new Player()},
            {PlayerCategory.GameSe, new Player()},
            {PlayerCategory.EnviromentSe, new FadePlayer()},
            {PlayerCategory.Voice, new Player()},
            {PlayerCategory.SkitVoice, new SinglePlayer()},
        };

        public PlayerBundle(Volume volume)
        {
            this.volume = volume;
        }

        public void Dispose()
        {
            foreach (var player in players.Values)
            {
                player.Dispose();
            }
        }

        public uint Play(PlayerCategory category, string id, bool enableMultiple = true)
        {
            var acb = SoundLoader.GetAcb(category, id);

            if (acb == null)
            {
                // 0 is the no-playback id; MotionSePlayer treats it as a failed play.
                return 0;
            }
            
            // The FadePlayer type test also matches SinglePlayer, so multiple playback is turned
            // off for Bgm, EnviromentSe and SkitVoice whatever the caller asks.
            return players[category].Play(acb, id, volume.GetVolume(category), enableMultiple && !(players[category] is FadePlayer));
        }

        public void Stop(PlayerCategory category)
        {
            players[category].Stop();
        }

        // 各PlayerのVolumeを設定
        public void SetVolume(PlayerCategory category, float volume)
        {
            players[category].SetVolume(volume);
        }

        // Playing/Pause中のPlaybackのVolumeを設定
        public void SetVolume(uint id, float volume)
        {
            foreach (var player in players.Values)
            {
                player.SetVolume(id, volume);
            }
        }

        /// <summary>
        /// Returns the first match in dictionary order, or a default playback struct when no player
        /// owns the id.
        /// </summary>
        public CriAtomExPlayback GetPlayback(uint id)
        {
            foreach (var player in players.Values)
            {
                var playback = player.GetPlayback(id);
                if (playback.HasValue)
                {
                    return playback.Value;
                }
            }

            return default(CriAtomExPlayback);
        }

        public void PauseAllSound()
        {
            foreach (var player in players.Values)
            {
                player.Pause();
            }
        }
        
        public void ResumeAllSound()
        {
            foreach (var player in players.Values)
            {
                player.Resume();
            }
        }

        // Bgmプレイヤーで再生中のファイル名を取得
        public string GetPlayingBgmId()
        {
            var bgmPlayer = (FadePlayer)players[PlayerCategory.Bgm];
            return bgmPlayer.GetPlayingFileName();
        }

        public bool isPlayingBgm
        {
            get
            {
                var bgmPlayer = (FadePlayer)players[PlayerCategory.Bgm];
                return bgmPlayer.isPlaying;
            }
        }

        /// <summary>
        /// Only passes the flag to Volume; no player is touched here.
        /// </summary>
        public void SetMute(PlayerCategory category, bool muteFlag)
        {
            volume.SetMute(category, muteFlag);
        }
    }
}
