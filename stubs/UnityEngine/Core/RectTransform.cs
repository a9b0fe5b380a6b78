// Stand-in for UnityEngine.RectTransform (Unity engine): a Transform with UI rectangle state; no layout is done.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; }

		public Vector2 anchoredPosition
		{
			get => new Vector2(localPosition.x, localPosition.y);
			set => localPosition = new Vector3(value.x, value.y, localPosition.z);
		}

		public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
		public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

		internal override void CopyFrom(Transform t)
		{
			base.CopyFrom(t);
			if (t is RectTransform r) sizeDelta = r.sizeDelta;
		}

		// Puts a RectTransform in place of a GameObject's plain Transform, as adding one does in Unity.
		internal static RectTransform Replace(Transform old)
		{
			var r = new RectTransform { children = old.children };
			r.CopyFrom(old);
			GameObject go = old.gameObject;
			go.components[0] = r;
			old.destroyed = true;
			r.gameObject = go;
			Transform p = old.parent;
			if (p != null) p.children[p.children.IndexOf(old)] = r;
			r.SetParentRaw(p);
			foreach (Transform c in r.children) c.SetParentRaw(r);
			return r;
		}
	}
}
