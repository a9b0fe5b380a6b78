// Stand-in for UnityEngine.Transform (Unity engine): a real hierarchy with local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform up;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get => up; set => SetParent(value); }
		/// <summary>
		/// root is internal here, while Unity's Transform.root is a public property.
		/// </summary>
		internal Transform root => up == null ? this : up.root;
		public int childCount => children.Count;

		public Vector3 position
		{
			get => up == null ? localPosition : up.TransformPoint(localPosition);
			set => localPosition = up == null ? value : up.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => up == null ? localRotation : up.rotation * localRotation;
			set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		/// <summary>
		/// lossyScale is private in this stub, while Unity exposes it as a public read-only
		/// property.
		/// </summary>
		Vector3 lossyScale => up == null ? localScale : Scale(up.lossyScale, localScale);

		public Vector3 TransformPoint(Vector3 p)
		{
			p = localRotation * Scale(localScale, p) + localPosition;
			return up == null ? p : up.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (up != null) p = up.InverseTransformPoint(p);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == up) return;
			bool was = gameObject.activeInHierarchy;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			up?.children.Remove(this);
			up = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 s = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(scale.x / s.x, scale.y / s.y, scale.z / s.z);
			}
			if (was != gameObject.activeInHierarchy) Engine.Activated(gameObject, !was);
		}

		internal void SetParentRaw(Transform p) => up = p;

		/// <summary>
		/// On a placeholder object, any missing children up to index are created, named by their
		/// position. Unity throws for an index out of range instead.
		/// </summary>
		public Transform GetChild(int index)
		{
			while (index >= children.Count && gameObject.placeholder) Engine.NewChild(this, "Child" + children.Count);
			return children[index];
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.children.FirstOrDefault(c => c.name == part);
				// A missing child of a placeholder object is created under the asked name. Unity's
				// Find returns null instead.
				if (next == null && t.gameObject.placeholder) next = Engine.NewChild(t, part).transform;
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string path) => Find(path);

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		internal virtual void CopyFrom(Transform t)
		{
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			localScale = t.localScale;
		}

		static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	}
}
