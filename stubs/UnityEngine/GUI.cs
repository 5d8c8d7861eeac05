// Stand-in for the Unity engine: immediate-mode GUI (buttons pressed by Host.Click, fields filled by Host.Type) and text components.
namespace UnityEngine
{
	public static class GUI
	{
		public static bool Button(Rect position, string text) => Host.clicks.Remove(text);
	}

	public static class GUILayout
	{
		public static bool Button(string text) => Host.clicks.Remove(text);
		public static void Label(string text) { }
		public static void Space(float pixels) { }
		public static string TextField(string text)
		{
			var t = Host.typed ?? text;
			Host.typed = null;
			return t;
		}
	}

	public class GUIText : Behaviour
	{
		public string text;
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text;
	}
}
