// Stand-in for LeanTween's LTBezierPath: cubic bezier segments from groups of four points (start, end control, start control, end), walked at even speed.
using UnityEngine;

public class LTBezierPath
{
	public float distance;

	readonly Segment[] m_Segments;

	public LTBezierPath(Vector3[] pts_)
	{
		m_Segments = new Segment[pts_.Length / 4];
		for (int i = 0; i < m_Segments.Length; i++)
		{
			m_Segments[i] = new Segment(pts_[i * 4], pts_[i * 4 + 2], pts_[i * 4 + 1], pts_[i * 4 + 3]);
			distance += m_Segments[i].length;
		}
	}

	// The point at `ratio` of the whole path's length (0 = first start, 1 = last end).
	public Vector3 point(float ratio)
	{
		float along = ratio * distance;
		for (int i = 0; i < m_Segments.Length - 1; i++)
		{
			if (along <= m_Segments[i].length) return m_Segments[i].Point(along);
			along -= m_Segments[i].length;
		}
		return m_Segments[m_Segments.Length - 1].Point(along);
	}

	// One cubic bezier with a table of arc lengths, so a distance along it maps to the curve parameter.
	sealed class Segment
	{
		const int Steps = 20;

		readonly Vector3 m_Start, m_StartControl, m_EndControl, m_End;
		readonly float[] m_Arc = new float[Steps + 1];
		public readonly float length;

		public Segment(Vector3 start, Vector3 startControl, Vector3 endControl, Vector3 end)
		{
			m_Start = start;
			m_StartControl = startControl;
			m_EndControl = endControl;
			m_End = end;
			var last = start;
			for (int k = 1; k <= Steps; k++)
			{
				var p = At((float)k / Steps);
				m_Arc[k] = m_Arc[k - 1] + Vector3.Distance(last, p);
				last = p;
			}
			length = m_Arc[Steps];
		}

		public Vector3 At(float u)
		{
			float v = 1f - u;
			return m_Start * (v * v * v) + m_StartControl * (3f * v * v * u) + m_EndControl * (3f * v * u * u) + m_End * (u * u * u);
		}

		// The point `along` units from the start.
		public Vector3 Point(float along)
		{
			if (length <= 0f) return m_Start;
			int k = 0;
			while (k < Steps - 1 && m_Arc[k + 1] < along) k++;
			float span = m_Arc[k + 1] - m_Arc[k];
			float part = span > 0f ? (along - m_Arc[k]) / span : 0f;
			return At((k + part) / Steps);
		}
	}
}
