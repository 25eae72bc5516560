// Stand-in for UnityEngine.UI.BaseMeshEffect, VertexHelper and UIVertex: mesh effects edit a VertexHelper's triangles.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public struct UIVertex
	{
		public Vector3 position;
	}

	// Vertices plus a triangle index list, as Unity keeps them.
	public class VertexHelper
	{
		readonly List<UIVertex> m_Vertices = new List<UIVertex>();
		readonly List<int> m_Indices = new List<int>();

		public void Clear()
		{
			m_Vertices.Clear();
			m_Indices.Clear();
		}

		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			foreach (var index in m_Indices)
				stream.Add(m_Vertices[index]);
		}

		public void AddUIVertexTriangleStream(List<UIVertex> verts)
		{
			var start = m_Vertices.Count;
			m_Vertices.AddRange(verts);
			for (var i = 0; i < verts.Count - verts.Count % 3; i++)
				m_Indices.Add(start + i);
		}
	}
}
