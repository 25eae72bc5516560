/*
 * Internal sound player contract over CriAtomExAcb. Play returns a uint, and SetVolume and
 * GetPlayback each have overloads keyed by a uint id. GetPlaybacks looks up playbacks by string
 * id. Stop, Pause, Resume and the float-only SetVolume act without any id.
 */
using System.Collections.Generic;

namespace Galvezo.Sound
{
    internal interface IPlayer
    {
        void Dispose();
        /// <summary>
        /// enableMultiple is true when callers omit it.
        /// </summary>
        uint Play(CriAtomExAcb acb, string id, float volume, bool enableMultiple = true);
        void Stop();
        void Pause();
        void Resume();
        void SetVolume(float volume);
        IEnumerable<CriAtomExPlayback> GetPlaybacks(string id);
        void SetVolume(uint id, float volume);
        /// <summary>
        /// Returns a nullable CriAtomExPlayback, so callers must check HasValue before use.
        /// </summary>
        CriAtomExPlayback? GetPlayback(uint id);
    }

    /// <summary>
    /// Six categories, numbered Bgm 0 to SkitVoice 5.
    /// </summary>
    public enum PlayerCategory
    {
        Bgm,
        SystemSe,
        GameSe,
        EnviromentSe,
        Voice,
        SkitVoice
    }
}
