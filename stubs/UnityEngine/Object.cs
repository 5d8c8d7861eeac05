// Stand-in for the Unity engine: Object, Instantiate (hierarchy copy) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
#pragma warning disable 660, 661

namespace UnityEngine
{
	public class Object
	{
		internal bool dead;
		string nm;
		public virtual string name { get => nm; set => nm = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool N(Object o) => (object)o == null || o.dead;
		public static bool operator ==(Object a, Object b) => N(a) ? N(b) : (object)a == b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !N(o);

		public static T Instantiate<T>(T original) where T : Object => Clone(original, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Clone(original, position, rotation);

		static T Clone<T>(T o, Vector3? p, Quaternion? r) where T : Object
		{
			// A null original ends in a NullReferenceException here; Unity throws an
			// ArgumentException saying the object is null.
			var src = o as GameObject ?? ((Component)(Object)o).gameObject;
			var map = new Dictionary<object, object>();
			var root = Copy(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.position = p ?? src.transform.position;
			root.transform.rotation = r ?? src.transform.rotation;
			foreach (var kv in map)
				if (kv.Key is Component c) Fields(c, (Component)kv.Value, map);
			if (root.live) GameObject.Activate(root, true);
			return (T)map[o];
		}

		static GameObject Copy(GameObject s, Transform par, Dictionary<object, object> map)
		{
			var d = new GameObject(s.name, true) { tag = s.tag, layer = s.layer, act = s.act };
			Transform st = s.transform, dt = d.transform;
			map[s] = d;
			map[st] = dt;
			dt.lp = st.lp; dt.lr = st.lr; dt.ls = st.ls;
			if (par != null) { dt.par = par; par.kids.Add(dt); }
			foreach (var c in s.comps)
				if (c != st)
				{
					var n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = d;
					d.comps.Add(n);
					map[c] = n;
				}
			foreach (var k in st.kids) Copy(k.gameObject, dt, map);
			return d;
		}

		static void Fields(Component s, Component d, Dictionary<object, object> map)
		{
			object R(object x) => x != null && map.TryGetValue(x, out var y) ? y : x;
			d.Copy(s);
			for (var t = s.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsInitOnly) continue;
					var v = f.GetValue(s);
					if (v is Array a && a.Rank == 1)
					{
						var n = (Array)a.Clone();
						for (int i = 0; i < n.Length; i++) n.SetValue(R(n.GetValue(i)), i);
						v = n;
					}
					else if (v is IList l && v.GetType().IsGenericType)
					{
						var n = (IList)Activator.CreateInstance(v.GetType());
						foreach (var x in l) n.Add(R(x));
						v = n;
					}
					else v = R(v);
					f.SetValue(d, v);
				}
		}

		internal static List<(Object o, float t)> pend = new List<(Object, float)>();
		public static void Destroy(Object obj, float t = 0) { if (obj) pend.Add((obj, Time.time + t)); }

		internal static void Kill(Object o)
		{
			if (!o) return;
			if (o is GameObject g)
			{
				if (g.live) GameObject.Activate(g, false);
				g.transform.par?.kids.Remove(g.transform);
				Gone(g);
			}
			else if (o is Component c && !(c is Transform))
			{
				if (c is MonoBehaviour b && b.awoken && b.en && c.go.live) b.Call("OnDisable");
				End(c);
				c.go.comps.Remove(c);
			}
		}

		static void Gone(GameObject g)
		{
			foreach (var c in g.comps.ToArray()) End(c);
			g.dead = true;
			GameObject.scene.Remove(g);
			foreach (var k in g.transform.kids.ToArray()) Gone(k.gameObject);
		}

		static void End(Component c)
		{
			if (c is MonoBehaviour b)
			{
				b.StopAllCoroutines();
				b.CancelInvoke();
				if (b.awoken) b.Call("OnDestroy");
			}
			c.dead = true;
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type t)
		{
			foreach (var g in GameObject.scene)
				if (g.live)
					foreach (var c in g.comps)
						if (t.IsInstanceOfType(c)) return c;
			return null;
		}
	}
}
