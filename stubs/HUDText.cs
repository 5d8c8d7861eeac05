// NGUI HUD Text (floating numbers): small working replacement; keeps the entries it shows until they expire.
using System.Collections.Generic;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	public class Entry { public string text; public Color color; public float expires; }
	public List<Entry> entries = new List<Entry>();

	// Shown for stayDuration, then a 1 s fade.
	public void Add(object text, Color color, float stayDuration)
	{
		entries.Add(new Entry { text = "" + text, color = color, expires = Time.time + stayDuration + 1f });
	}

	void Update() { entries.RemoveAll(e => e.expires <= Time.time); }
}
