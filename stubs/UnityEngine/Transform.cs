// Stand-in for UnityEngine.Transform (Unity engine): the parent/child tree with real local/world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 m_LocalPosition = Vector3.zero;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;
		// localEulerAngles に入れた角度（読み出しで同じ値を返す。回転を入れると消える）
		Vector3? m_EulerHint;
		internal Transform parentRaw;
		internal readonly List<Transform> children = new List<Transform>();

		// ---- ローカル ----

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set
			{
				m_LocalRotation = value;
				m_EulerHint = null;
			}
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_EulerHint ?? m_LocalRotation.eulerAngles; }
			set
			{
				m_LocalRotation = Quaternion.Euler(value);
				m_EulerHint = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z));
			}
		}

		static float Wrap(float a)
		{
			a %= 360f;
			return a < 0f ? a + 360f : a;
		}

		// ---- ワールド ----

		public Vector3 position
		{
			get { return parentRaw is null ? m_LocalPosition : parentRaw.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = parentRaw is null ? value : parentRaw.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentRaw is null ? m_LocalRotation : parentRaw.rotation * m_LocalRotation; }
			set { localRotation = parentRaw is null ? value : Quaternion.Inverse(parentRaw.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		// 親の回転による歪みは無視した近似（Unity と同じく）
		public Vector3 lossyScale => parentRaw is null ? m_LocalScale : Vector3.Scale(parentRaw.lossyScale, m_LocalScale);

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return parentRaw is null ? local : parentRaw.TransformPoint(local);
		}
		public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 inParent = parentRaw is null ? p : parentRaw.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (inParent - m_LocalPosition);
			return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) => InverseTransformPoint(new Vector3(x, y, z));

		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		public Vector3 TransformDirection(Vector3 d) => rotation * d;
		public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;

		// ---- 動かす ----

		public void Translate(Vector3 translation) => Translate(translation, Space.Self);
		public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
		public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
		public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self)
			{
				localRotation = m_LocalRotation * q;
			}
			else
			{
				rotation = q * rotation;
			}
		}

		public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self)
			{
				localRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
			}
			else
			{
				rotation = Quaternion.AngleAxis(angle, axis) * rotation;
			}
		}

		public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
		public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f)
			{
				rotation = Quaternion.LookRotation(dir, worldUp);
			}
		}

		// ---- 親子 ----

		public Transform parent
		{
			get { return parentRaw; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p) => SetParent(p, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentRaw))
			{
				return;
			}
			for (Transform t = p; t != null; t = t.parentRaw)
			{
				if (ReferenceEquals(t, this))
				{
					Debug.LogError("SetParent: a transform cannot be its own ancestor (" + name + ")");
					return;
				}
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			parentRaw?.children.Remove(this);
			parentRaw = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p is null ? Vector3.one : p.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			EngineHost.Refresh(gameObject);
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (!(t.parentRaw is null))
				{
					t = t.parentRaw;
				}
				return t;
			}
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t.parentRaw)
			{
				if (ReferenceEquals(t, p))
				{
					return true;
				}
			}
			return false;
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		// 子を名前で（無効なものも）。"a/b" は孫
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t is null)
				{
					return null;
				}
			}
			return t;
		}
		public Transform FindChild(string n) => Find(n);

		/// <summary>
		/// A root transform always gives 0 here, unlike Unity, which gives its place among the
		/// scene's root objects.
		/// </summary>
		public int GetSiblingIndex() => parentRaw is null ? 0 : parentRaw.children.IndexOf(this);

		public void SetSiblingIndex(int index)
		{
			// Root transforms are left where they are, whereas Unity reorders them among the
			// scene's root objects.
			if (parentRaw is null)
			{
				return;
			}
			List<Transform> list = parentRaw.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}
		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		public void DetachChildren()
		{
			foreach (Transform child in children.ToArray())
			{
				child.SetParent(null, true);
			}
		}

		// 子を順に（途中で子が消えても崩れないよう写しを回る）
		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}
}
