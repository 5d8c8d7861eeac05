// UnityRandom (weighted shuffle bag): small working replacement, drawing with UnityEngine.Random.
using System.Collections.Generic;
using URandom;

public class UnityRandom
{
	public ShuffleBagCollection<float> ShuffleBag(Dictionary<float, int> weights)
	{
		var bag = new ShuffleBagCollection<float>();
		foreach (var w in weights) bag.Add(w.Key, w.Value);
		return bag;
	}
}

namespace URandom
{
	// Draws without replacement; refills with every item added once empty.
	public class ShuffleBagCollection<T>
	{
		List<T> all = new List<T>(), left = new List<T>();

		public void Add(T item, int amount)
		{
			for (int i = 0; i < amount; i++) { all.Add(item); left.Add(item); }
		}

		public T Next()
		{
			if (left.Count == 0) left.AddRange(all);
			int i = UnityEngine.Random.Range(0, left.Count);
			T x = left[i];
			left.RemoveAt(i);
			return x;
		}
	}
}
