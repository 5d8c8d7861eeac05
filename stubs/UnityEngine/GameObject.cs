// Stand-in for the Unity engine: GameObject and the scene registry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> comps = new List<Component>();
		internal bool scn, act = true;
		internal bool live => scn && !dead && activeInHierarchy;

		/// <summary>
		/// Any string is accepted here; Unity throws when the tag isn't defined in the project's
		/// tag list.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// No range check here; Unity allows only layers 0 to 31.
		/// </summary>
		public int layer;
		public Transform transform { get; }
		public bool activeSelf => act;
		public bool activeInHierarchy => act && (transform.par == null || transform.par.gameObject.activeInHierarchy);

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string n, bool s)
		{
			name = n;
			scn = s;
			if (s) scene.Add(this);
			comps.Add(transform = new Transform { go = this });
		}

		public void SetActive(bool v)
		{
			if (v == act) return;
			bool was = live;
			act = v;
			if (was != live) Activate(this, v);
		}

		internal static void Activate(GameObject g, bool on)
		{
			foreach (var c in g.comps.ToArray())
				if (c is MonoBehaviour b)
				{
					if (on) b.Wake();
					else
					{
						if (b.awoken && b.en) b.Call("OnDisable");
						b.StopAllCoroutines();
					}
				}
			foreach (var k in g.transform.kids.ToArray())
				if (k.gameObject.act) Activate(k.gameObject, on);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.t) == null) AddComponent(r.t);
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			comps.Add(c);
			if (live && c is MonoBehaviour b) b.Wake();
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type t) => comps.FirstOrDefault(t.IsInstanceOfType);
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var l = new List<T>();
			Collect(l, includeInactive);
			return l.ToArray();
		}
		void Collect<T>(List<T> l, bool all)
		{
			if (!all && !activeInHierarchy) return;
			l.AddRange(comps.OfType<T>());
			foreach (var k in transform.kids) k.gameObject.Collect(l, all);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool got = false;
			if (live)
				foreach (var c in comps.ToArray())
					if (c is MonoBehaviour b) got |= b.Call(methodName, value);
			if (!got && options == 0) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) => scene.FirstOrDefault(g => g.live && g.name == name);
	}
}
