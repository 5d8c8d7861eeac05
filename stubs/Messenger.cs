// Messenger (event bus): small working replacement.
using System;
using System.Collections.Generic;

public static class Messenger
{
	static Dictionary<string, Delegate> table = new Dictionary<string, Delegate>();

	public static void AddListener<T>(string eventType, Action<T> handler)
	{
		table.TryGetValue(eventType, out Delegate d);
		table[eventType] = Delegate.Combine(d, handler);
	}

	public static void RemoveListener<T>(string eventType, Action<T> handler)
	{
		if (table.TryGetValue(eventType, out Delegate d)) table[eventType] = Delegate.Remove(d, handler);
	}

	// Delegates are immutable: changes made by a listener apply from the next broadcast on.
	public static void Broadcast<T>(string eventType, T arg)
	{
		if (table.TryGetValue(eventType, out Delegate d)) (d as Action<T>)?.Invoke(arg);
	}
}
