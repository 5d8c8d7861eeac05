// Facebook SDK (billing) and its sample MenuBase: plain stand-in; Pay always answers unpaid.
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public interface IResult { string RawResult { get; } string Error { get; } bool Cancelled { get; } }
	public interface IPayResult : IResult { }

	class Unpaid : IPayResult
	{
		public string RawResult { get { return "{\"cancelled\":true,\"status\":\"unpaid\"}"; } }
		public string Error { get { return null; } }
		public bool Cancelled { get { return true; } }
	}

	public static class FB
	{
		public static class Canvas
		{
			public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax,
				string requestId, string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback)
			{
				// The SDK opens a payment dialog and calls back with the buyer's outcome; this
				// stub shows nothing and calls back at once.
				if (callback != null) callback(new Unpaid());
			}
		}
	}
}

namespace Facebook.Unity.Example
{
	public abstract class MenuBase : MonoBehaviour
	{
		public string LastResponse = "";

		protected abstract void GetGui();

		void OnGUI()
		{
			GetGui();
			GUILayout.Label(LastResponse);
		}

		protected bool Button(string label) { return GUILayout.Button(label); }

		protected void LabelAndTextField(string label, ref string text)
		{
			GUILayout.Label(label);
			text = GUILayout.TextField(text);
		}

		protected void HandleResult(IResult result)
		{
			LastResponse = result == null ? "Null Response"
				: !string.IsNullOrEmpty(result.Error) ? "Error Response:\n" + result.Error
				: result.Cancelled ? "Cancelled Response:\n" + result.RawResult
				: "Success Response:\n" + result.RawResult;
		}
	}
}
