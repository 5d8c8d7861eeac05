// Stand-in for the Unity engine, the host's part: what Unity's player would do (frame loop, input, scene reset). Used by example/ and tests only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Advertisements;

namespace UnityEngine
{
	public static class Host
	{
		public static Dictionary<string, float> Axes = new Dictionary<string, float>();
		public static List<string> Log = new List<string>(), Reported = new List<string>();
		public static bool AdReady = true, AdColonyReady, AdColonySuccess = true;
		public static ShowResult AdResult = ShowResult.Finished;
		internal static List<string> clicks = new List<string>();
		internal static string typed;

		static string dp = Path.Combine(Path.GetTempPath(), "unity-persistent-data");
		public static string DataPath
		{
			get { Directory.CreateDirectory(dp); return dp; }
			set => dp = value;
		}

		public static GameObject Prefab(string name) => new GameObject(name, false);
		public static void Click(string label) => clicks.Add(label);
		public static void Type(string text) => typed = text;

		static List<T> Live<T>() => GameObject.scene.Where(g => g.live).SelectMany(g => g.comps.OfType<T>()).ToList();
		static void Each(List<MonoBehaviour> bs, string m)
		{
			foreach (var b in bs)
				if (b && b.started && b.en && b.go.live) b.Call(m);
		}

		public static void Frame()
		{
			Time.time = ++Time.frameCount * Time.deltaTime;
			var bs = Live<MonoBehaviour>();
			foreach (var b in bs)
				if (b && !b.started && b.en && b.go.live) { b.started = true; b.Call("Start"); }
			// Exactly one FixedUpdate and one physics step run per frame, both at 0.02 s; Unity
			// can run zero or several fixed steps in a frame.
			Each(Live<MonoBehaviour>(), "FixedUpdate");
			foreach (var r in Live<Rigidbody>()) r.Step(Time.deltaTime);
			Each(Live<MonoBehaviour>(), "Update");
			foreach (var c in Coroutine.all.ToArray())
				if (c.Due) c.Step();
			foreach (var i in MonoBehaviour.timers.ToArray())
				if (MonoBehaviour.timers.Contains(i) && i.t <= Time.time + 1e-4f)
				{
					if (i.r > 0) i.t += i.r;
					else MonoBehaviour.timers.Remove(i);
					i.o.Call(i.n);
				}
			Each(Live<MonoBehaviour>(), "OnGUI");
			clicks.Clear();
			typed = null;
			foreach (var p in Object.pend.ToArray())
				if (p.t <= Time.time + 1e-4f)
				{
					Object.pend.Remove(p);
					Object.Kill(p.o);
				}
		}

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Ceiling(seconds / Time.deltaTime - 1e-3); n > 0; n--) Frame();
		}

		public static void Clear()
		{
			foreach (var g in GameObject.scene.Where(g => g.transform.par == null).ToList()) Object.Kill(g);
			GameObject.scene.Clear();
			Coroutine.all.Clear();
			MonoBehaviour.timers.Clear();
			Object.pend.Clear();
			clicks.Clear();
			typed = null;
			Time.time = Time.frameCount = 0;
			Log.Clear();
			Reported.Clear();
			Axes.Clear();
			AdReady = AdColonySuccess = true;
			AdColonyReady = false;
			AdResult = ShowResult.Finished;
			Advertisement.isInitialized = false;
			AudioListener.volume = 1;
		}
	}
}
