// Stand-in for UnityEngine (the engine): Transform (parent/child tree, local and world position, rotation and scale).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform up;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 position
		{
			get { return up == null ? lp : up.TransformPoint(lp); }
			set { lp = up == null ? value : up.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return up == null ? lr : Quaternion.Mul(up.rotation, lr); }
			set { lr = up == null ? value : Quaternion.Mul(Quaternion.Inverse(up.rotation), value); }
		}
		internal Vector3 lossyScale { get { return up == null ? ls : Vector3.Scale(up.lossyScale, ls); } }

		internal Vector3 TransformPoint(Vector3 p)
		{
			for (Transform t = this; t != null; t = t.up) p = t.lp + t.lr * Vector3.Scale(t.ls, p);
			return p;
		}
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			if (up != null) p = up.InverseTransformPoint(p);
			return Vector3.Unscale(Quaternion.Inverse(lr) * (p - lp), ls);
		}

		// Unity 4's `parent =` keeps the world position, rotation and scale.
		public Transform parent
		{
			get { return up; }
			set
			{
				if (value == up) return;
				for (Transform t = value; t != null; t = t.up) if (t == this) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				bool was = go.activeInHierarchy;
				SetParentRaw(value);
				position = p;
				rotation = r;
				ls = up == null ? s : Vector3.Unscale(s, up.lossyScale);
				if (go.inScene && !destroyed && was != go.activeInHierarchy) EngineHost.ActivationChanged(go, !was);
			}
		}
		internal void SetParentRaw(Transform p)
		{
			if (up != null) up.children.Remove(this);
			up = p;
			if (p != null) p.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform FindChild(string name) { return Find(name); }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t.children.Find(c => c.go.name == part && !c.destroyed);
				if (t == null) return null;
			}
			return t;
		}

		public void Translate(Vector3 translation) { position = position + rotation * translation; }
		public void RotateAround(Vector3 axis, float angle) { rotation = Quaternion.Mul(Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis), rotation); }
		public void RotateAroundLocal(Vector3 axis, float angle) { lr = Quaternion.Mul(lr, Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis)); }
	}
}
