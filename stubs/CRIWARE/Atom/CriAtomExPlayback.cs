// Stand-in for CriAtomExPlayback (CRI ADX2): the handle of one started sound. Nothing is heard; the sound is Playing for a plain length of
// engine time (paused time not counted) and then Removed, or Removed at once when stopped. Id 0 (the default handle) is never a sound.
using System.Collections.Generic;
using UnityEngine;

public struct CriAtomExPlayback
{
	public enum Status
	{
		Prep = 0,
		Playing,
		Removed,
	}

	// How long every sound plays, in seconds of Time.unscaledTime: a cue's real length is not known here.
	internal const float PlainLength = 1f;

	internal sealed class Sound
	{
		internal float startTime;
		internal float pausedAt = -1f;
		internal float pausedTotal;
		internal float endTime = float.MaxValue;
		internal float volume;
	}

	static readonly Dictionary<uint, Sound> s_Sounds = new Dictionary<uint, Sound>();
	static uint s_LastId;

	readonly uint m_Id;

	CriAtomExPlayback(uint id)
	{
		m_Id = id;
	}

	public uint id
	{
		get { return m_Id; }
	}

	public Status status
	{
		get { return GetStatus(); }
	}

	internal static CriAtomExPlayback Begin(float volume)
	{
		var ended = new List<uint>();
		foreach (var pair in s_Sounds)
			if (new CriAtomExPlayback(pair.Key).GetStatus() == Status.Removed) ended.Add(pair.Key);
		foreach (var key in ended) s_Sounds.Remove(key);

		if (++s_LastId == 0) s_LastId = 1;
		s_Sounds[s_LastId] = new Sound { startTime = Time.unscaledTime, volume = volume };
		return new CriAtomExPlayback(s_LastId);
	}

	internal Sound Find()
	{
		Sound sound;
		return s_Sounds.TryGetValue(m_Id, out sound) ? sound : null;
	}

	public Status GetStatus()
	{
		var sound = Find();
		if (sound == null) return Status.Removed;
		float now = Time.unscaledTime;
		float played = (sound.pausedAt >= 0f ? sound.pausedAt : now) - sound.startTime - sound.pausedTotal;
		return now >= sound.endTime || played >= PlainLength ? Status.Removed : Status.Playing;
	}

	public void Stop()
	{
		s_Sounds.Remove(m_Id);
	}

	// Ends the sound after a fade-out of the given seconds (0: at once).
	internal void FadeOut(float seconds)
	{
		var sound = Find();
		if (sound != null) sound.endTime = Mathf.Min(sound.endTime, Time.unscaledTime + seconds);
	}

	public void Pause()
	{
		var sound = Find();
		if (sound != null && sound.pausedAt < 0f) sound.pausedAt = Time.unscaledTime;
	}

	public void Resume(CriAtomEx.ResumeMode mode)
	{
		var sound = Find();
		if (sound == null || sound.pausedAt < 0f || mode == CriAtomEx.ResumeMode.PreparedPlayback) return;
		sound.pausedTotal += Time.unscaledTime - sound.pausedAt;
		sound.pausedAt = -1f;
	}
}
