// Stand-in for the Unity engine: Component, Behaviour, MonoBehaviour (messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal Type t;
		public RequireComponent(Type requiredComponent) { t = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public string tag { get => go.tag; set => go.tag = value; }
		public override string name { get => go.name; set => go.name = value; }
		internal virtual void Copy(Component src) { }

		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type t) => go.GetComponent(t);
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool en = true;
		public bool enabled
		{
			get => en;
			set
			{
				if (en == value) return;
				en = value;
				if (this is MonoBehaviour b && b.awoken && go.live) b.Call(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float s;
		public WaitForSeconds(float seconds) { s = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal static List<Coroutine> all = new List<Coroutine>();
		internal MonoBehaviour o;
		internal IEnumerator e;
		internal string n;
		internal bool done, off;
		internal Coroutine sub, waiter;
		internal float until;
		internal int fr;
		internal bool Due => !off && !done && sub == null && fr < Time.frameCount && Time.time + 1e-4f >= until;

		internal void Step()
		{
			while (!off)
			{
				if (!e.MoveNext())
				{
					done = true;
					all.Remove(this);
					var w = waiter;
					if (w != null && !w.off) { w.sub = null; w.Step(); }
					return;
				}
				var y = e.Current;
				fr = Time.frameCount;
				until = y is WaitForSeconds s ? Time.time + s.s : 0;
				if (y is Coroutine c)
				{
					if (c.done) continue;
					sub = c;
					c.waiter = this;
				}
				return;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		static Dictionary<(Type, string), MethodInfo> ms = new Dictionary<(Type, string), MethodInfo>();
		static MethodInfo M(Type t, string n)
		{
			if (ms.TryGetValue((t, n), out var m)) return m;
			for (var b = t; m == null && b != typeof(MonoBehaviour); b = b.BaseType)
				m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == n && x.GetParameters().Length < 2);
			return ms[(t, n)] = m;
		}
		/// <summary>
		/// Exceptions from a message reach the caller here; Unity logs them and carries on with the
		/// other scripts.
		/// </summary>
		object Run(MethodInfo m, object v) =>
			m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length > 0 ? new[] { v } : null, null);

		internal bool Call(string n, object v = null)
		{
			var m = M(GetType(), n);
			if (m != null && Run(m, v) is IEnumerator e) Go(e, null);
			return m != null;
		}

		internal void Wake()
		{
			if (!awoken) { awoken = true; Call("Awake"); }
			if (en && go.live) Call("OnEnable");
		}

		Coroutine Go(IEnumerator e, string n)
		{
			if (e == null || !go.live)
			{
				Debug.LogError("Coroutine " + n + " couldn't be started on " + name);
				return null;
			}
			var c = new Coroutine { o = this, e = e, n = n };
			Coroutine.all.Add(c);
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(IEnumerator routine) => Go(routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = M(GetType(), methodName);
			return Go(m == null ? null : Run(m, value) as IEnumerator, methodName);
		}
		void Stop(Func<Coroutine, bool> p)
		{
			foreach (var c in Coroutine.all.Where(c => c.o == this && p(c)).ToList()) { c.off = true; Coroutine.all.Remove(c); }
		}
		public void StopCoroutine(string methodName) => Stop(c => c.n == methodName);
		public void StopAllCoroutines() => Stop(c => true);

		internal class Timer { internal MonoBehaviour o; internal string n; internal float t, r; }
		internal static List<Timer> timers = new List<Timer>();
		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			timers.Add(new Timer { o = this, n = methodName, t = Time.time + time, r = repeatRate });
		public void CancelInvoke(string methodName = null) => timers.RemoveAll(i => i.o == this && (methodName == null || i.n == methodName));

		public static void print(object message) => Debug.Log(message);
	}
}
