// Stand-in for the Unity engine's ad service: answers what the host set (Host.AdReady, Host.AdResult).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported => true;
		public static bool isInitialized { get; internal set; }
		public static void Initialize(string gameId, bool testMode = false) => isInitialized = true;
		public static bool IsReady(string zoneId = null) => Host.AdReady;
		public static void Show(string zoneId = null, ShowOptions options = null) => options?.resultCallback?.Invoke(Host.AdResult);
	}
}
