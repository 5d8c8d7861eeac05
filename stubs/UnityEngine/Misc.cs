// Stand-in for the Unity engine: Time, Debug, Input, Screen, Application, PlayerPrefs, audio, Social, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
		/// <summary>
		/// Fixed at 0.02 here; in Unity deltaTime is the measured length of the last frame.
		/// </summary>
		public static float deltaTime => 0.02f;
	}

	public static class Debug
	{
		static void W(object m)
		{
			var s = m + "";
			Console.WriteLine(s);
			Host.Log.Add(s);
		}
		public static void Log(object message) => W(message);
		/// <summary>
		/// All three levels are written alike here; Unity records each with its own log type.
		/// </summary>
		public static void LogWarning(object message) => W(message);
		public static void LogError(object message) => W(message);
	}

	public static class Input
	{
		/// <summary>
		/// An axis not set on Host gives 0 here; Unity throws when the axis isn't set up in the
		/// input manager.
		/// </summary>
		public static float GetAxis(string axisName) => Host.Axes.TryGetValue(axisName, out var v) ? v : 0;
	}

	public static class Screen
	{
		public static int width => 800;
		public static int height => 600;
	}

	public static class Application
	{
		public static string persistentDataPath => Host.DataPath;
	}

	public static class PlayerPrefs
	{
		static string F => Path.Combine(Application.persistentDataPath, "playerprefs");
		static Dictionary<string, string> D() =>
			File.Exists(F) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(F)) : new Dictionary<string, string>();
		static void S(string k, string v)
		{
			var d = D();
			d[k] = v;
			File.WriteAllText(F, JsonSerializer.Serialize(d));
		}
		public static int GetInt(string key, int defaultValue = 0) => D().TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
		public static void SetInt(string key, int value) => S(key, value.ToString());
		public static string GetString(string key, string defaultValue = "") => D().TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetString(string key, string value) => S(key, value);
		public static bool HasKey(string key) => D().ContainsKey(key);
	}

	public static class AudioListener
	{
		public static float volume = 1;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public List<AudioClip> played = new List<AudioClip>();
		public void PlayOneShot(AudioClip clip, float volumeScale = 1) => played.Add(clip);
	}

	public static class Social
	{
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Host.Reported.Add(achievementID);
			callback?.Invoke(true);
		}
	}

	public static class Resources
	{
		static Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
		public static Object Load(string path) => Load(path, null);
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (cache.TryGetValue(path, out var g)) return g;
			var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
			if (File.Exists(f))
			{
				g = Host.Prefab(Path.GetFileName(path));
				foreach (var l in File.ReadAllLines(f).Select(l => l.Trim()).Where(l => l != ""))
					g.AddComponent(AppDomain.CurrentDomain.GetAssemblies()
						.SelectMany(a => { try { return a.GetTypes(); } catch { return new Type[0]; } })
						.First(t => (t.Name == l || t.FullName == l) && typeof(Component).IsAssignableFrom(t)));
			}
			return cache[path] = g;
		}
	}
}
