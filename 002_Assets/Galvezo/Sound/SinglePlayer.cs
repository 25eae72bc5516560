/*
 * Plays cues through a player whose fade-in and fade-out times are zero, starting a new playback
 * on every Play call.
 */
namespace Galvezo.Sound
{
    public class SinglePlayer : FadePlayer
    {
        public SinglePlayer() : base()
        {
            player = new CriAtomExPlayer();
            player.AttachFader();
            // Zero fade times make starts and stops immediate.
            player.SetFadeInTime(0);
            player.SetFadeOutTime(0);
        }

        public override uint Play(CriAtomExAcb acb, string id, float volume, bool enableMultiple = true)
        {
            player.SetCue(acb, id);
            player.SetVolume(volume);
            playback = player.Start();
            return playback.id;
        }
    }
}
