// Stand-in for the Unity engine: Animation with its states (no clips are played), Animator parameters.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public float length = 1, weight;
		public int layer;
		public bool enabled;
		internal AnimationState Clone() => (AnimationState)MemberwiseClone();
	}

	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> st = new Dictionary<string, AnimationState>();
		public string lastPlayed;
		internal override void Copy(Component src)
		{
			foreach (var s in ((Animation)src).st.Values) st[s.name] = s.Clone();
		}

		/// <summary>
		/// An unknown name creates a new state in this stub; in Unity the indexer gives null.
		/// </summary>
		public AnimationState this[string name] => st.TryGetValue(name, out var s) ? s : st[name] = new AnimationState { name = name };

		public void Blend(string animation, float targetWeight = 1, float fadeLength = 0.3f)
		{
			var s = this[animation];
			s.weight = targetWeight;
			s.enabled = targetWeight > 0;
		}
		/// <summary>
		/// fadeLength is ignored and this stub switches at once, where Unity fades over time.
		/// </summary>
		public void CrossFade(string animation, float fadeLength = 0.3f) => Play(animation);
		public bool Play(string animation = null)
		{
			var s = this[animation ?? lastPlayed ?? st.Keys.FirstOrDefault() ?? ""];
			foreach (var o in st.Values)
				if (o.layer == s.layer) { o.enabled = false; o.weight = 0; }
			s.enabled = true;
			s.weight = 1;
			lastPlayed = s.name;
			return true;
		}
		public void Stop()
		{
			foreach (var s in st.Values) { s.enabled = false; s.weight = 0; }
		}
		public bool IsPlaying(string name) => st.TryGetValue(name, out var s) && s.enabled;
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> b = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) => b[name] = value;
		public bool GetBool(string name) => b.TryGetValue(name, out var v) && v;
	}
}
