/*
 * Unity singleton that fronts all sound playback. It owns a Volume model and a PlayerBundle built
 * from it, and forwards play, stop, pause and volume requests, by category or by playback id, to
 * that bundle. Volume changes reach the bundle through the onChangeVolume event, which Awake
 * subscribes and OnDestroy removes. Application pause and resume are mirrored onto all sounds. A
 * delayed play starts a cue and keeps it paused for a while. Game SE muting is reference-counted,
 * so nested requests restore the saved volume only once.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Galvezo.Sound
{
    /// <summary>
    /// サウンドを管理する
    /// </summary>
    public class SoundManager : Utility.SingletonMonoBehaviour<SoundManager>
    {
        private PlayerBundle player;

        /// <summary>
        /// Last pause state seen by OnApplicationPause, so repeated notifications with the same
        /// state do nothing.
        /// </summary>
        private bool onPause = false; // ポーズ判定

        /// <summary>
        /// Number of outstanding mute requests from SetMuteSeExceptSystemSE; it is clamped so it
        /// never stays below zero.
        /// </summary>
        private int muteCount = 0;

        /// <summary>
        /// Game SE volume saved when the first mute request arrives and written back when the count
        /// returns to zero.
        /// </summary>
        private float tempVolume;

        public Volume Volume { get; private set; }

        protected void Awake()
        {
            // A duplicate instance destroys its own GameObject and returns before creating Volume
            // or the bundle, so only the singleton builds them.
            if (this != SoundManager.Instance)
            {
                Destroy(this.gameObject);
                return;
            }
            this.Volume = new Volume();
            this.Volume.onChangeVolume += this.SetVolume;

            // The bundle gets the same Volume instance whose changes this class relays through
            // SetVolume.
            player = new PlayerBundle(this.Volume);
        }

        private void OnDestroy()
        {
            // Instances destroyed as duplicates in Awake never created these objects, hence the
            // null checks.
            if (player != null)
            {
                player.Dispose();
            }

            if (Volume != null)
            {
                Volume.onChangeVolume -= this.SetVolume;
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            // ポーズ状態が前フレームと違ったら
            if (pauseStatus != onPause)
            {
                // ポーズ状態のセット
                if (pauseStatus)
                {
                    this.PauseAllSound();
                }
                else
                {
                    this.ResumeAllSound();
                }
                onPause = pauseStatus;
            }
        }

        //再生中楽曲を一時停止する
        private void PauseAllSound()
        {
            player.PauseAllSound();
        }

        //再生中楽曲を再開する
        private void ResumeAllSound()
        {
            player.ResumeAllSound();
        }

        public uint DelayedPlay(PlayerCategory category, string name, float delay)
        {
            uint playbackId = player.Play(category, name, true);
            // The cue starts playing at once. The coroutine pauses it within this same call,
            // because StartCoroutine runs the coroutine up to its first yield before returning.
            base.StartCoroutine(this.DelayedPlayCoroutine(playbackId, delay));
            return playbackId;
        }

        /// <summary>
        /// 指定のカテゴリーのサウンドを再生する
        /// </summary>
        public uint Play(PlayerCategory category, string name)
        {
            return player.Play(category, name, true);
        }

        public uint PlayBgm(string name)
        {
            return player.Play(PlayerCategory.Bgm, name, true);
        }

        public uint PlayGameSe(string name)
        {
            return player.Play(PlayerCategory.GameSe, name, true);
        }

        public uint PlaySystemSe(string name)
        {
            return player.Play(PlayerCategory.SystemSe, name, true);
        }

        public uint PlayEnviromentSe(string name)
        {
            return player.Play(PlayerCategory.EnviromentSe, name, true);
        }

        public uint PlayVoice(string name)
        {
            return player.Play(PlayerCategory.Voice, name, true);
        }

        public uint PlaySkitVoice(string name)
        {
            return player.Play(PlayerCategory.SkitVoice, name, true);
        }
        /// <summary>
        /// 指定のカテゴリー再生を停止する
        /// </summary>
        public void Stop(PlayerCategory category)
        {
            player.Stop(category);
        }

        public void StopBgm()
        {
            player.Stop(PlayerCategory.Bgm);
        }

        /// <summary>
        /// Only system and game SE are stopped here; environment SE and the other categories keep
        /// playing.
        /// </summary>
        public void StopSe()
        {
            player.Stop(PlayerCategory.SystemSe);
            player.Stop(PlayerCategory.GameSe);
        }

        public void StopVoice()
        {
            player.Stop(PlayerCategory.Voice);
        }

        public void Dispose()
        {
            player.Dispose();
            // Also disposes the skill sound player singleton, which this component's OnDestroy
            // does not touch.
            SkillSoundPlayer.Instance.Dispose();
        }

        private void SetVolume(PlayerCategory category, float volume)
        {
            player.SetVolume(category, volume);
        }

        /// <summary>
        /// Looks up one playback through the bundle and acts on it directly, leaving other
        /// playbacks of the same cue untouched. Pause and Resume below work the same way.
        /// </summary>
        public void Stop(uint id)
        {
            var playback = player.GetPlayback(id);
            playback.Stop();
        }

        public void Pause(uint id)
        {
            var playback = player.GetPlayback(id);
            playback.Pause();
        }

        public void Resume(uint id)
        {
            var playback = player.GetPlayback(id);
            playback.Resume(CriAtomEx.ResumeMode.PausedPlayback);
        }

        public void SetMuteSeExceptSystemSE(bool flag)
        {
            // Example: calls with true, true, false, false give counts 1, 2, 1, 0. Only the first
            // call saves and zeroes the game SE volume, and only the last one restores it. An
            // extra false at zero gives -1, which fails the check and is clamped back to 0.
            this.muteCount += flag ? 1 : -1;
            if (this.muteCount != (flag ? 1 : 0)) {
                this.muteCount = Mathf.Max(0, this.muteCount);
                return;
            }

            if (flag) {
                this.tempVolume = Volume.GameSeVolume;
                // Setting GameSeVolume raises onChangeVolume for game, environment and system SE,
                // so the zero reaches the bundle through SetVolume without muting system SE.
                Volume.GameSeVolume = 0;
            }
            else {
                Volume.GameSeVolume = this.tempVolume;
            }
        }

        public void SetVolume(uint id, float volume)
        {
            player.SetVolume(id, volume);
        }

        public string GetPlayingBgmId()
        {
            return player.GetPlayingBgmId();
        }

        public bool isPlayingBgm
        {
            get { return player.isPlayingBgm; }
        }

        /// <summary>
        /// ディレイの間、Pauseして遅延再生する
        /// </summary>
        /// <param name="playbackId"></param>
        /// <param name="delay"></param>
        /// <returns></returns>
        private System.Collections.IEnumerator DelayedPlayCoroutine(uint playbackId, float delay)
        {
            // Pause and Resume use the playback id, so only this playback waits. WaitForSeconds
            // follows Unity's scaled time.
            this.Pause(playbackId);
            yield return new WaitForSeconds(delay);
            this.Resume(playbackId);
        }
    }
}
