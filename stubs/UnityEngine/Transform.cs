// Stand-in for the Unity engine: Transform (local values stored, world values through the parent chain, no scale).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();

		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 position
		{
			// The parent's scale is left out of the position, so a scaled parent gives other world
			// positions than in Unity.
			get => par == null ? lp : par.position + par.rotation * lp;
			set => lp = par == null ? value : Quaternion.Inverse(par.rotation) * (value - par.position);
		}
		public Quaternion rotation
		{
			get => par == null ? lr : par.rotation * lr;
			set => lr = par == null ? value : Quaternion.Inverse(par.rotation) * value;
		}
		public Transform parent
		{
			get => par;
			set
			{
				if ((object)value == par) return;
				Vector3 p = position;
				Quaternion r = rotation;
				bool was = go.live;
				par?.kids.Remove(this);
				par = value;
				value?.kids.Add(this);
				position = p;
				rotation = r;
				if (was != go.live) GameObject.Activate(go, !was);
			}
		}
		public Transform root => par == null ? this : par.root;
		public Vector3 up => rotation * Vector3.up;
		public Vector3 right => rotation * Vector3.right;
		public int childCount => kids.Count;
		public Transform GetChild(int index) => kids[index];
	}
}
