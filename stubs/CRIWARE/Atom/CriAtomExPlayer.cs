// Stand-in for CriAtomExPlayer (CRI ADX2): keeps its cue, volume and fader settings and the playbacks it started; Start gives a
// CriAtomExPlayback. With a fader attached, starting a sound fades out the ones still playing, and Stop fades out, over the fade-out time.
using System.Collections.Generic;

public class CriAtomExPlayer
{
	CriAtomExAcb m_Acb;
	string m_CueName;
	float m_Volume = 1f;
	bool m_HasFader;
	int m_FadeInMs;
	int m_FadeOutMs;
	readonly List<CriAtomExPlayback> m_Playbacks = new List<CriAtomExPlayback>();

	public CriAtomExPlayer()
	{
	}

	public void SetCue(CriAtomExAcb acb, string name)
	{
		m_Acb = acb;
		m_CueName = name;
	}

	public void SetVolume(float volume)
	{
		m_Volume = volume;
	}

	public CriAtomExPlayback Start()
	{
		m_Playbacks.RemoveAll(p => p.GetStatus() == CriAtomExPlayback.Status.Removed);
		if (m_HasFader)
			foreach (var playing in m_Playbacks) playing.FadeOut(m_FadeOutMs / 1000f);
		var playback = CriAtomExPlayback.Begin(m_Volume);
		m_Playbacks.Add(playback);
		return playback;
	}

	public void Stop()
	{
		foreach (var playback in m_Playbacks)
		{
			if (m_HasFader) playback.FadeOut(m_FadeOutMs / 1000f);
			else playback.Stop();
		}
	}

	public void Pause()
	{
		foreach (var playback in m_Playbacks) playback.Pause();
	}

	public void Resume(CriAtomEx.ResumeMode mode)
	{
		foreach (var playback in m_Playbacks) playback.Resume(mode);
	}

	// Applies the player's current parameters (its volume) to one playback.
	public void Update(CriAtomExPlayback playback)
	{
		var sound = playback.Find();
		if (sound != null) sound.volume = m_Volume;
	}

	public void UpdateAll()
	{
		foreach (var playback in m_Playbacks) Update(playback);
	}

	public void AttachFader()
	{
		m_HasFader = true;
	}

	public void SetFadeInTime(int ms)
	{
		m_FadeInMs = ms;
	}

	public void SetFadeOutTime(int ms)
	{
		m_FadeOutMs = ms;
	}
}
