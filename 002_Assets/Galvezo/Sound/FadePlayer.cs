/*
 * Wraps one CriAtomExPlayer with a fader attached and remembers the single playback it last
 * started, together with the cue name it came from. Play skips starting again when that cue name
 * is already current, and Stop or Dispose clear the name, so isPlaying and the repeat check both
 * rest on this one shared field.
 */
using System.Collections.Generic;

namespace Galvezo.Sound
{
    public class FadePlayer : IPlayer
    {
        /// <summary>
        /// Pause leaves the name set, so a paused player still reports true here.
        /// </summary>
        public bool isPlaying => !string.IsNullOrEmpty(nowPlayingFileName);
        protected CriAtomExPlayback playback;
        private string nowPlayingFileName;
        protected CriAtomExPlayer player;

        public FadePlayer()
        {
            player = new CriAtomExPlayer();
            player.AttachFader();
        }
        
        public virtual void Dispose()
        {
            if (playback.GetStatus() == CriAtomExPlayback.Status.Playing)
            {
                playback.Stop();
            }

            nowPlayingFileName = string.Empty;
        }

        public virtual uint Play(CriAtomExAcb acb, string id, float volume, bool enableMultiple = true)
        {
            // Asking again for the cue that is already current returns the earlier playback id
            // instead of starting a second instance.
            if (nowPlayingFileName == id)
            {
                return playback.id;
            }

            player.SetCue(acb, id);
            player.SetVolume(volume);
            
            playback = player.Start();
            nowPlayingFileName = id;
            return playback.id;
        }

        public void Stop()
        {
            player.Stop();
            nowPlayingFileName = string.Empty;
        }
        
        public void Pause()
        {
            player.Pause();
        }
        
        public void Resume()
        {
            player.Resume(CriAtomEx.ResumeMode.PausedPlayback);
        }

        public void SetVolume(float volume)
        {
            player.SetVolume(volume);
            player.UpdateAll();
        }

        public IEnumerable<CriAtomExPlayback> GetPlaybacks(string id)
        {
            return new List<CriAtomExPlayback>() { playback };
        }

        public void SetVolume(uint id, float volume)
        {
            // Ids from earlier playbacks are ignored; only the most recently started playback can
            // be changed.
            if (id != playback.id)
            {
                return;
            }
            
            player.SetVolume(volume);
            player.Update(playback);
        }

        public CriAtomExPlayback? GetPlayback(uint id)
        {
            return playback.id == id ? playback : (CriAtomExPlayback?)null;
        }

        public string GetPlayingFileName()
        {
            return nowPlayingFileName;
        }
    }
}
