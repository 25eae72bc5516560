// Stand-in for UnityEngine.Transform: a real parent/child hierarchy; world position, rotation and scale computed through the parent chain (TRS).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1,
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		internal Transform() { hasChanged = true; }

		public bool hasChanged { get; set; }

		// ---- local values ----

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; hasChanged = true; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; hasChanged = true; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; hasChanged = true; } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		// ---- world values ----

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = new Matrix4x4();
				SetColumn(ref m, 0, TransformVector(Vector3.right), 0f);
				SetColumn(ref m, 1, TransformVector(Vector3.up), 0f);
				SetColumn(ref m, 2, TransformVector(Vector3.forward), 0f);
				SetColumn(ref m, 3, position, 1f);
				return m;
			}
		}

		static void SetColumn(ref Matrix4x4 m, int column, Vector3 v, float w)
		{
			m[column * 4] = v.x;
			m[column * 4 + 1] = v.y;
			m[column * 4 + 2] = v.z;
			m[column * 4 + 3] = w;
		}

		// ---- conversions ----

		public Vector3 TransformPoint(Vector3 position)
		{
			for (var t = this; t != null; t = t.m_Parent)
				position = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, position) + t.m_LocalPosition;
			return position;
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			var local = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			return DivideScale(Quaternion.Inverse(m_LocalRotation) * (local - m_LocalPosition), m_LocalScale);
		}

		public Vector3 TransformVector(Vector3 vector)
		{
			for (var t = this; t != null; t = t.m_Parent)
				vector = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, vector);
			return vector;
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		static Vector3 DivideScale(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
		}

		// ---- movement ----

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self) { Translate(new Vector3(x, y, z), relativeTo); }

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
			else rotation = rotation * (Quaternion.Inverse(rotation) * q * rotation);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) { Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			var worldAxis = relativeTo == Space.Self ? TransformDirection(axis) : axis;
			rotation = Quaternion.AngleAxis(angle, worldAxis) * rotation;
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			var direction = worldPosition - position;
			if (direction.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(direction, Vector3.up);
		}

		// ---- hierarchy ----

		public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }

		public Transform root
		{
			get
			{
				var t = this;
				while (t.m_Parent != null) t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index) { return m_Children[index]; }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent) return;
			for (var t = parent; t != null; t = t.m_Parent)
			{
				if (t == this)
				{
					Debug.LogError("Can't set the parent of " + name + ": it would be its own ancestor.");
					return;
				}
			}
			var go = m_GameObject;
			bool wasActive = go.activeInHierarchy;
			var worldPosition = position;
			var worldRotation = rotation;
			var worldScale = lossyScale;
			int scene = root.m_GameObject.m_Scene;

			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			else Registry.RemoveRoot(go);
			m_Parent = parent;
			if (parent != null) parent.m_Children.Add(this);
			else
			{
				go.m_Scene = scene;
				Registry.AddRoot(go);
			}

			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				localScale = parent == null ? worldScale : DivideScale(worldScale, parent.lossyScale);
			}
			hasChanged = true;
			bool nowActive = go.activeInHierarchy;
			if (wasActive != nowActive) Lifecycle.ActiveChanged(go, nowActive);
		}

		public void DetachChildren()
		{
			foreach (var child in m_Children.ToArray()) child.SetParent(null, true);
		}

		public bool IsChildOf(Transform parent)
		{
			for (var t = this; t != null; t = t.m_Parent)
				if (t == parent) return true;
			return false;
		}

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				if (part == "..") next = t.m_Parent;
				else
				{
					foreach (var child in t.m_Children)
					{
						if (child.m_GameObject.m_Name == part)
						{
							next = child;
							break;
						}
					}
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public int GetSiblingIndex()
		{
			int index = m_Parent != null ? m_Parent.m_Children.IndexOf(this) : Registry.Roots.IndexOf(m_GameObject);
			return index < 0 ? 0 : index;
		}

		public void SetSiblingIndex(int index)
		{
			if (m_Parent != null) Move(m_Parent.m_Children, this, index);
			else Move(Registry.Roots, m_GameObject, index);
		}

		static void Move<T>(List<T> siblings, T item, int index)
		{
			if (!siblings.Remove(item)) return;
			if (index < 0) index = 0;
			if (index > siblings.Count) index = siblings.Count;
			siblings.Insert(index, item);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_Children.Count; i++) yield return m_Children[i];
		}
	}
}
