// Stand-in for CriMana.Player and CriMana.MovieInfo (CRI Sofdec2): a movie player that shows nothing. Start gives it a plain 1280x720 movie
// that plays for a plain length of engine time (paused time not counted) and then reaches PlayEnd.
using UnityEngine;

namespace CriMana
{
	public class MovieInfo
	{
		public uint dispWidth;
		public uint dispHeight;
	}

	public class Player
	{
		public enum Status
		{
			Stop,
			Dechead,
			WaitPrep,
			Prep,
			Ready,
			Playing,
			PlayEnd,
			Error,
			StopProcessing,
			ReadyForRendering,
		}

		public enum SetMode
		{
			New,
			Append,
			AppendRepeatedly,
		}

		// How long every movie plays, in seconds of Time.unscaledTime: the movie inside the CPK is not read.
		internal const float PlainLength = 1f;

		Status m_Status = Status.Stop;
		CriFsBinder m_Binder;
		string m_MoviePath;
		float m_StartTime;
		float m_PausedAt = -1f;
		float m_PausedTotal;

		public Player()
		{
		}

		public MovieInfo movieInfo { get; private set; }

		public Status status
		{
			get
			{
				if (m_Status == Status.Playing)
				{
					float now = m_PausedAt >= 0f ? m_PausedAt : Time.unscaledTime;
					if (now - m_StartTime - m_PausedTotal >= PlainLength) m_Status = Status.PlayEnd;
				}
				return m_Status;
			}
		}

		public bool SetFile(CriFsBinder binder, string moviePath, SetMode setMode = SetMode.New)
		{
			m_Binder = binder;
			m_MoviePath = moviePath;
			return true;
		}

		public void Start()
		{
			movieInfo = new MovieInfo { dispWidth = 1280, dispHeight = 720 };
			m_StartTime = Time.unscaledTime;
			m_PausedTotal = 0f;
			if (m_PausedAt >= 0f) m_PausedAt = m_StartTime;
			m_Status = Status.Playing;
		}

		public void Stop()
		{
			m_Status = Status.Stop;
		}

		public void Pause(bool sw)
		{
			if (sw && m_PausedAt < 0f)
			{
				m_PausedAt = Time.unscaledTime;
			}
			else if (!sw && m_PausedAt >= 0f)
			{
				m_PausedTotal += Time.unscaledTime - m_PausedAt;
				m_PausedAt = -1f;
			}
		}
	}
}
