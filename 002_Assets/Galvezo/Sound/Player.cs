/*
 * Wraps a single CriAtomExPlayer and tracks every playback it starts, grouped by cue name, so
 * callers can find playbacks by cue or by playback id. Play first drops finished playbacks, then
 * may reuse one already playing, and otherwise starts the cue and records it. Volume changes go
 * through the same player object.
 */
using System.Collections.Generic;
using System.Linq;

namespace Galvezo.Sound
{
    internal class Player : IPlayer
    {
        private CriAtomExPlayer player;
        /// <summary>
        /// Lists stay in the dictionary even when emptied; only Dispose clears the keys.
        /// </summary>
        protected Dictionary<string, List<CriAtomExPlayback>> playingList = new Dictionary<string, List<CriAtomExPlayback>>();

        public Player()
        {
            this.player = new CriAtomExPlayer();
        }

        public void Dispose()
        {
            foreach (List<CriAtomExPlayback> list in playingList.Values) {
                foreach (var playback in list) {
                    playback.Stop();
                }
            }
            // Clearing after stopping makes GetPlaybacks and GetPlayback return nothing
            // afterwards.
            playingList.Clear();
        }

        /// <summary>
        /// 多重再生可能かどうかを判定しリストに追加して再生
        /// </summary>
        public virtual uint Play(CriAtomExAcb acb, string id, float volume, bool enableMultiple = true)
        {
            // Sweeping first means a finished playback no longer counts as playing, so a cue with
            // enableMultiple false can start again.
            RemoveEndPlayedPlayback();
            //指定されたキーが再生中リスト未登録の場合はリストを新規追加
            if (!playingList.ContainsKey(id)) {
                playingList.Add(id, new List<CriAtomExPlayback>());
            }
            //同時再生不可の場合で、再生中の場合は再生中の物とする
            else if (!enableMultiple && playingList[id].Count > 0) {
                // No new playback starts; the caller receives the first tracked playback's id.
                return playingList[id][0].id;
            }

            //プレイヤにキューをセット
            this.player.SetCue(acb, id);
            // The player volume applies to playbacks started from now on and stays set for later
            // Starts.
            this.player.SetVolume(volume);
            var playback = this.player.Start();
            //プレイバックを再生中リストに追加
            this.playingList[id].Add(playback);
            return playback.id;
        }

        /// <summary>
        /// 再生停止
        /// </summary>
        public void Stop()
        {
            this.player.Stop();
        }

        public void Pause()
        {
            this.player.Pause();
        }

        public void Resume()
        {
            this.player.Resume(CriAtomEx.ResumeMode.PausedPlayback);
        }

        public void SetVolume(float volume)
        {
            this.player.SetVolume(volume);
            // UpdateAll pushes the new volume to playbacks already started by this player.
            this.player.UpdateAll();
        }

        public IEnumerable<CriAtomExPlayback> GetPlaybacks(string id)
        {
            if (this.playingList.ContainsKey(id)) {
                return this.playingList[id];
            }
            return Enumerable.Empty<CriAtomExPlayback>();
        }

        public void SetVolume(uint id, float volume)
        {
            foreach (List<CriAtomExPlayback> list in playingList.Values) {
                foreach (var it in list) {
                    if (it.id == id) {
                        this.player.SetVolume(volume);
                        // Update applies the volume only to the matching playback, though the
                        // player keeps it for later Starts.
                        this.player.Update(it);
                    }
                }
            }
        }

        public CriAtomExPlayback? GetPlayback(uint id)
        {
            foreach (List<CriAtomExPlayback> list in playingList.Values) {
                foreach (var it in list) {
                    if (it.id == id) {
                        return it;
                    }
                }
            }
            // Returns null when no tracked playback has this id.
            return null;
        }

        //再生が終了したプレイバックをリストから削除
        private void RemoveEndPlayedPlayback()
        {
            foreach (List<CriAtomExPlayback> list in playingList.Values) {
                for (var i = 0; i < list.Count; ++i) {
                    var playback = list[i];
                    // Only playbacks whose status is Removed are dropped.
                    if (playback.status != CriAtomExPlayback.Status.Removed) continue;
                    list.Remove(playback);
                    // Stepping back offsets the shift after Remove: removing index 1 moves index 2
                    // to index 1, which would otherwise be skipped.
                    i--;
                }
            }
        }
    }
}
